/*
 * Base step of the tutorial sequence: each instance registers with TutorialManager on Awake and is
 * found by its Order. StartTutorial may pause the game, shows the black screen and click blocker,
 * lifts listed canvases above them, shows narration for the current step and Order, and places
 * arrows. TutorialManager calls CheckIfHappening every frame on the current step, where subclasses
 * add their completion tests. CompleteTutorial restores canvas sorting and asks the manager to
 * start Order + 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Position in the sequence and also the node idx used for narration; TutorialManager starts
    /// Order 0 first, then Order + 1 after each completion.
    /// </summary>
    public int Order = 0;
    public Canvas[] targetCanvas;
    public Canvas[] highlightedCanvas;

    public bool highLight = false;
    public bool conversationPosUp = false;

    /// <summary>
    /// ArrowDirections and TutorialManager's ArrowManager.Arrows are indexed in parallel with this
    /// array, so both need at least as many entries.
    /// </summary>
    public GameObject[] ArrowTargets;
    public ArrowDirection[] ArrowDirections;

    public bool blockCanvas = true;

    /// <summary>
    /// Seconds before a left-click release can resume. The default Infinity never counts down, so
    /// the pause lasts until completion; zero or below skips the pause entirely.
    /// </summary>
    public float pauseTimer = Mathf.Infinity;
    private List<DefaultState> states = new List<DefaultState>();
    
    private void Awake()
    {
        TutorialManager.instance.AddTutorial(this);
    }
    public virtual void CheckIfHappening()
    {
        float deltaTime = Time.unscaledDeltaTime;

        if (pauseTimer > 0)
        {
            pauseTimer -= deltaTime;
        }
        else
        {
            // Resume acts only while the game is paused, so later clicks do nothing.
            if (Input.GetMouseButtonUp(0))
                Resume();
        }

        for (int i = 0; i < ArrowTargets.Length; i++)
        {
            RefreshArrow(i);
        }
    }
    private void RefreshArrow(int i)
    {
        if (ArrowTargets[i] == null)
        {
            return;
        }
            
        Vector2 targetPosition = ArrowTargets[i].transform.position;
            
        Camera guiCamera = UIActivateManager.instance.UICamera;
        // 화살표 가리키는 방향
        ArrowDirection arrowDirection = ArrowDirections[i];
            
        if (ArrowTargets[i].layer == LayerMask.NameToLayer("UI"))
        {
            // Screen coordinates are scaled to a 1920-wide reference; e.g. x 640 on a 1280-wide
            // screen becomes 960.
            targetPosition = guiCamera.WorldToScreenPoint(targetPosition) * 1920f / Screen.width;
        }
        else
        {
            targetPosition = Camera.main.WorldToScreenPoint(targetPosition) * 1920f / Screen.width;
        }

        TutorialManager.instance.ArrowManager.Arrows[i].Init(arrowDirection, targetPosition);
    }
    public virtual void StartTutorial()
    {
        if (pauseTimer > 0)
        {
            Pause();
        }
        if (highLight)
            TutorialManager.instance.blackScreen.SetActive(true);
        if (blockCanvas)
            TutorialManager.instance.clickBlockCanvas.gameObject.SetActive(true);
        int i;
        Canvas canvas;
        // Highlighted canvases are saved first. A canvas met again under a target canvas keeps its
        // first saved default but is moved to the target order.
        for (i = 0; i < highlightedCanvas.Length; i++)
        {
            canvas = highlightedCanvas[i];
            SaveCanvas(canvas, true);
        }

        int j;
        Canvas target;
            
        for (j = 0; j < targetCanvas.Length; j++)
        {
            target = targetCanvas[j];
            SaveCanvas(target, false);
        }

        // Text comes from the node whose idx equals Order within the current tutorialStep. A
        // missing data set, step or node leaves the current message unchanged, while empty text
        // clears it.
        int step = GlobalGameManager.instance.tutorialStep;

        TutorialData data = TutorialDataLoader.instance.TutorialData;
        if (data != null)
        {
            TutorialData.TutorialStep tutorialStep = data.GetTutorialByStep(step);
            if (tutorialStep != null)
            {
                TutorialData.TutorialNode node = tutorialStep.GetTutorialNodeByIdx(Order);
                if (node != null)
                {
                    string content = node.Data;
                    if (content == null || content == string.Empty)
                    {
                        AngelaConversationUI.instance.ClearAngelaMessage();
                    }
                    else
                    {
                        AngelaConversationUI.instance.TutorialNarration(content, conversationPosUp);
                    }
                }
            }
        }
        
        // Each target switches on the arrow with the same index and places it right away, rather
        // than waiting for the first CheckIfHappening.
        for (int k = 0; k < ArrowTargets.Length; k++)
        {
            TutorialManager.instance.ArrowManager.Arrows[k].SetActive(true);
            RefreshArrow(k);
        }
    }

    public virtual void CompleteTutorial()
    {
        Resume();
        
        // Restoring canvases and hiding the click blocker and black screen only run when
        // blockCanvas or highLight is set.
        if (blockCanvas || highLight)
        {
            int count = states.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    states[i].BackToDefault();
                }
                states.Clear();
            }
            TutorialManager.instance.clickBlockCanvas.gameObject.SetActive(false);
            TutorialManager.instance.blackScreen.SetActive(false);
        }
        // The manager starts the next step inside this call, so it has to come last.
        TutorialManager.instance.CompleteTutoiral();
    }

    private void SaveCanvas(Canvas parent, bool isHighLight)
    {
        List<Canvas> canvases = new List<Canvas>();
        // GetComponentsInChildren includes the parent's own canvas, so the parent is saved too and
        // gets the base order, while nested canvases get one more.
        canvases.AddRange(parent.gameObject.GetComponentsInChildren<Canvas>());
        int childCount = canvases.Count;

        for (int i = childCount - 1; i >= 0; i--)
        {
            Canvas canvas = canvases[i];
            bool isSaved = states.Exists((DefaultState x) =>
            {
                return x.Canvas == canvas;
            });

            if (isSaved)
            {
                // These are the same orders DefaultState uses: highlighted trees at 3010, target
                // trees at 4010, and nested canvases one higher (3011 or 4011).
                int targetOrder = isHighLight ? 3010 : 4010;
                if (canvas != parent)
                {
                    targetOrder += 1;
                }

                canvas.sortingOrder = targetOrder;
                canvas.sortingLayerName = "UI";
                continue;
            }
            DefaultState state = new DefaultState(canvas, isHighLight, canvas == parent);
            states.Add(state);
        }
    }

    private void Pause()
    {
        if (GameManager.currentGameManager.state == GameState.PLAYING)
        {
            PlaySpeedSettingUI.instance.OnPause(PAUSECALL.TUTORIAL);
        }
    }

    private void Resume()
    {
        if (GameManager.currentGameManager.state == GameState.PAUSE)
        {
            PlaySpeedSettingUI.instance.OnResume(PAUSECALL.TUTORIAL);
        }
    }

    private class DefaultState
    {
        private Canvas canvas;
        private string defaultLayer = "Default";
        private int defaultOrder = 1;

        public DefaultState(Canvas canvas, bool isHighLight, bool isParent)
        {
            this.canvas = canvas;
            SaveDefaultState(isHighLight, isParent);
        }

        public Canvas Canvas
        {
            get
            {
                return canvas;
            }
        }

        private void SaveDefaultState(bool isHighLight, bool isParent)
        {
            // A destroyed or missing canvas keeps the Default/1 fallback values and is not
            // touched.
            if (!canvas)
            {
                return;
            }
            defaultOrder = canvas.sortingOrder;
            defaultLayer = canvas.sortingLayerName;
            
            int targetOrder = isHighLight ? 3010 : 4010;
            if (!isParent)
            {
                targetOrder += 1;
            }

            canvas.sortingOrder = targetOrder;
            canvas.sortingLayerName = "UI";
        }

        public void BackToDefault()
        {
            if (canvas)
            {
                canvas.sortingLayerName = defaultLayer;
                canvas.sortingOrder = defaultOrder;
            }
        }
    }
}
