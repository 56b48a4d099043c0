/*
 * Applies a compression-style shader material to a Renderer or a UI Image and animates its
 * strength. Update sweeps Parasite from Min up to Max and back over each repeating period of
 * _freqTimer, then writes it, along with inverted alpha, to the material's _Distortion and _Alpha.
 * Material choice switches between ForceMaterial and a temporary material through ShaderChange.
 * Each Update also reassigns ForceMaterial where a SpriteRenderer or Image has fallen back to
 * Sprites/Default, and it adopts a MeshRenderer's Spine/Skeleton material as ForceMaterial by
 * retargeting its shader. OnDisable and edit-mode OnDestroy give sprites and Images the default
 * material, and they set a MeshRenderer's material back to the Spine/Skeleton shader.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
[ExecuteInEditMode]
[AddComponentMenu("2DxFX/Spine/CompressionFX_Spine")]
public class _FX_CompressionFX_Spine : MonoBehaviour
{
    [HideInInspector]
    public Material ForceMaterial;
    [HideInInspector]
    public int ShaderChange = 0;
    private Material tempMaterial;
    private Material defaultMaterial;

    /// <summary>
    /// Cached UI Image, refreshed whenever an Image exists but the cache is empty; the Image
    /// branches write materials through it.
    /// </summary>
    private Image CanvasImage;

    [HideInInspector]
    public bool ActiveChange = true;
    private string shader = "2DxFX/Standard/CompressionFX";

    [HideInInspector]
    [Range(0, 1)]
    public float _Alpha = 1;
    [HideInInspector]
    [Range(1, 128)]
    public float Parasite = 64;

    /// <summary>
    /// Min and Max bound the Parasite sweep. Update overwrites Parasite on every call while the
    /// timer is started, so its inspector value is not kept.
    /// </summary>
    [HideInInspector]
    public float Min = 1;
    [HideInInspector]
    public float Max = 64;

    private UnscaledTimer _freqTimer = new UnscaledTimer();
    /// <summary>
    /// Length passed to StartTimer for one full Min-to-Max-to-Min sweep.
    /// </summary>
    private float _freq = 2.0f;

    void Awake()
    {
        if (this.gameObject.GetComponent<Image>() != null)
        {
            CanvasImage = this.gameObject.GetComponent<Image>();
        }
    }

    void Start()
    {
        this.ShaderChange = 0;

        // Starts the first sweep; Update restarts the timer each time it finishes.
        _freqTimer.StartTimer(_freq);
    }

    public void CallUpdate()
    {
        this.Update();
    }

    void Update()
    {
        if (_freqTimer.started)
        {
            var rate = _freqTimer.Rate;
            var value = 1.0f;

            // Triangle wave over one timer period: with Min 1 and Max 64, rate 0.25 gives Lerp(1,
            // 64, 0.5) = 32.5, rate 0.5 gives 64, and rate 0.75 gives 32.5 again on the way down.
            if (rate >= 0.5f)
            {
                value = Mathf.Lerp(Max, Min, (rate - 0.5f) * 2);
            }
            else
            {
                value = Mathf.Lerp(Min, Max, (rate) * 2);
            }

            Parasite = value;

            if (_freqTimer.RunTimer())
            {
                _freqTimer.StartTimer(_freq);
            }
        }
        else
        {
            // Starts the timer if Update runs while it is not started, such as through CallUpdate
            // before Start.
            _freqTimer.StartTimer(_freq);
        }


        // Picks up an Image added after Awake.
        if (this.gameObject.GetComponent<Image>() != null && CanvasImage == null)
        {
            CanvasImage = this.gameObject.GetComponent<Image>();
        }


        if (this.ShaderChange == 0)
        {
            if (this.ForceMaterial != null)
            {
                this.ShaderChange = 1;
                if (this.tempMaterial != null)
                {
                    DestroyImmediate(this.tempMaterial);

                }

                // A Renderer takes precedence, and the Image gets the material only when no
                // Renderer is present.
                if (this.gameObject.GetComponent<Renderer>() != null)
                {
                    this.GetComponent<Renderer>().sharedMaterial = this.ForceMaterial;
                }
                else if (this.gameObject.GetComponent<Image>() != null)
                {
                    CanvasImage.material = this.ForceMaterial;
                }
                this.ForceMaterial.hideFlags = HideFlags.None;

                this.ForceMaterial.shader = Shader.Find(this.shader);
            }
        }


        // ForceMaterial was cleared after being applied, so a fresh temporary material is built
        // from the effect shader and the state goes back to 0.
        if (this.ForceMaterial == null && this.ShaderChange == 1)
        {
            if (this.tempMaterial != null)
            {
                DestroyImmediate(this.tempMaterial);
            }

            this.tempMaterial = new Material(Shader.Find(this.shader));
            this.tempMaterial.hideFlags = HideFlags.None;

            if (this.gameObject.GetComponent<Renderer>() != null)
            {
                this.GetComponent<Renderer>().sharedMaterial = this.tempMaterial;

            }
            else if (this.gameObject.GetComponent<Image>() != null)
            {
                CanvasImage.material = this.tempMaterial;
            }

            this.ShaderChange = 0;
        }


        // test becomes Sprites/Default when the SpriteRenderer's material uses that shader or the
        // Image has no material. In that case ForceMaterial is retargeted and assigned again,
        // which puts the effect back after something like OnDisable's defaultMaterial has replaced
        // it.
        String test = String.Empty;

        if (this.gameObject.GetComponent<SpriteRenderer>() != null)
        {
            test = this.GetComponent<Renderer>().sharedMaterial.shader.name;
        }

        if (this.gameObject.GetComponent<Image>() != null)
        {
            Image img = this.gameObject.GetComponent<Image>();

            if (img.material == null)
            {
                test = "Sprites/Default";
            }
        }

        if (test == "Sprites/Default")
        {
            this.ForceMaterial.shader = Shader.Find(this.shader);
            this.ForceMaterial.hideFlags = HideFlags.None;

            if (this.gameObject.GetComponent<SpriteRenderer>() != null)
            {
                GetComponent<Renderer>().sharedMaterial = this.ForceMaterial;
            }
            else if (this.gameObject.GetComponent<Image>() != null)
            {
                Image img = this.gameObject.GetComponent<Image>();

                if (img.material == null)
                {
                    CanvasImage.material = this.ForceMaterial;
                }
            }
        }


        // A MeshRenderer still on the Spine/Skeleton shader has its own material adopted as
        // ForceMaterial when none is set, and that material's shader is switched in place.
        // OnDisable and edit-mode OnDestroy switch it back to Spine/Skeleton.
        String test2 = String.Empty;

        if (this.gameObject.GetComponent<MeshRenderer>() != null)
        {
            test2 = this.GetComponent<Renderer>().sharedMaterial.shader.name;
        }


        if (test2 == "Spine/Skeleton")
        {
            if (this.ForceMaterial == null)
            {
                this.ForceMaterial = this.gameObject.GetComponent<MeshRenderer>().sharedMaterial;
            }
            this.ForceMaterial.shader = Shader.Find(this.shader);
            this.ForceMaterial.hideFlags = HideFlags.None;

            if (this.gameObject.GetComponent<MeshRenderer>() != null)
            {
                this.GetComponent<Renderer>().sharedMaterial = this.ForceMaterial;
            }


        }



        // Parasite feeds _Distortion and _Alpha is inverted, so an _Alpha of 1 writes 0. Renderer
        // values go to sharedMaterial and so reach every user of that material.
        if (this.ActiveChange == true)
        {
            if (this.gameObject.GetComponent<Renderer>() != null)
            {
                this.GetComponent<Renderer>().sharedMaterial.SetFloat("_Alpha", 1 - this._Alpha);
                this.GetComponent<Renderer>().sharedMaterial.SetFloat("_Distortion", this.Parasite);

            }
            else if (this.gameObject.GetComponent<Image>() != null)
            {
                this.CanvasImage.material.SetFloat("_Alpha", 1 - this._Alpha);
                this.CanvasImage.material.SetFloat("_Distortion", this.Parasite);

            }
        }


    }



    void OnDestroy()
    {

        // Refreshes the cached Image so the restore below can reach it.
        if (this.gameObject.GetComponent<Image>() != null && CanvasImage == null)
        {
            CanvasImage = this.gameObject.GetComponent<Image>();
        }

        // Runs only in edit mode: destroys the temporary material and, while the GameObject is
        // active, gives a SpriteRenderer or Image the default sprite material. A MeshRenderer
        // keeps its current material, with the shader set back to Spine/Skeleton instead of being
        // swapped.
        if (!Application.isPlaying && Application.isEditor)
        {
            if (this.tempMaterial != null)
            {
                DestroyImmediate(this.tempMaterial);
            }

            if (this.gameObject.activeSelf == true)
            {
                if (this.defaultMaterial != null)
                {
                    if (this.gameObject.GetComponent<SpriteRenderer>() != null)
                    {
                        this.GetComponent<Renderer>().sharedMaterial = this.defaultMaterial;
                        this.GetComponent<Renderer>().sharedMaterial.hideFlags = HideFlags.None;

                    }
                    else if (this.gameObject.GetComponent<Image>() != null)
                    {
                        CanvasImage.material = this.defaultMaterial;
                        CanvasImage.material.hideFlags = HideFlags.None;
                    }

                    if (this.gameObject.GetComponent<MeshRenderer>() != null)
                    {
                        this.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Spine/Skeleton");
                        this.GetComponent<Renderer>().sharedMaterial.hideFlags = HideFlags.None;
                    }
                }
            }
        }

    }


    void OnDisable()
    {
        if (this.gameObject.GetComponent<Image>() != null && CanvasImage == null)
        {
            CanvasImage = this.gameObject.GetComponent<Image>();
        }

        // Same restore as in OnDestroy, but also in play mode, and only while the GameObject's own
        // active flag is still set; that flag is false when the whole object is deactivated.
        if (this.gameObject.activeSelf == true)
        {
            if (this.defaultMaterial != null)
            {
                if (this.gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    GetComponent<Renderer>().sharedMaterial = this.defaultMaterial;
                    this.GetComponent<Renderer>().sharedMaterial.hideFlags = HideFlags.None;

                }
                else if (this.gameObject.GetComponent<Image>() != null)
                {
                    CanvasImage.material = this.defaultMaterial;
                    CanvasImage.material.hideFlags = HideFlags.None;
                }

                if (this.gameObject.GetComponent<MeshRenderer>() != null)
                {
                    this.GetComponent<Renderer>().sharedMaterial.shader = Shader.Find("Spine/Skeleton");
                    this.GetComponent<Renderer>().sharedMaterial.hideFlags = HideFlags.None;
                }
            }
        }
    }


    void OnEnable()
    {
        if (this.gameObject.GetComponent<Image>() != null && CanvasImage == null)
        {
            CanvasImage = this.gameObject.GetComponent<Image>();
        }

        // Built once; the restore paths in OnDisable and OnDestroy depend on it being non-null.
        if (this.defaultMaterial == null)
        {
            this.defaultMaterial = new Material(Shader.Find("Sprites/Default"));
            
        }

        // Without ForceMaterial, a fresh temporary material is built and ActiveChange is forced
        // on; otherwise ForceMaterial is retargeted to the effect shader. Either one goes to the
        // Renderer, or to the Image when there is no Renderer.
        if (this.ForceMaterial == null)
        {
            this.ActiveChange = true;
            this.tempMaterial = new Material(Shader.Find(shader));
            this.tempMaterial.hideFlags = HideFlags.None;
            if (this.gameObject.GetComponent<Renderer>() != null)
            {
                GetComponent<Renderer>().sharedMaterial = this.tempMaterial;
            }
            else if (this.gameObject.GetComponent<Image>() != null)
            {
                CanvasImage.material = this.tempMaterial;
            }
        }
        else
        {
            this.ForceMaterial.shader = Shader.Find(shader);
            this.ForceMaterial.hideFlags = HideFlags.None;
            if (this.gameObject.GetComponent<Renderer>() != null)
            {
                GetComponent<Renderer>().sharedMaterial = this.ForceMaterial;
            }
            else if (this.gameObject.GetComponent<Image>() != null)
            {
                CanvasImage.material = this.ForceMaterial;

            }
        }
    }




}
