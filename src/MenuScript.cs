/*
 * Handles tab-style menus, where each entry links a button, a panel and an optional hover overlay.
 * Start selects the first entry and hides all overlays. A click selects the entry whose button
 * matches, and SelectMenu shows only that panel and records its index in currentIndex. Hovering
 * shows the overlay, and when EnableOverlayPrevView is set it swaps in the hovered panel until the
 * pointer leaves. SelectMenu(int) switches by index but does not change selected.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Menu
{
    public Button button;
    public RectTransform panel;
    public RectTransform menuOverlay; // 만약 이 필드가 존재한다면 onoverlayenter,onoverlayexit로 함수가 들어갈 수 있다.
}

public class MenuScript : MonoBehaviour
{
    public Menu[] menus;
  
    [HideInInspector]
    public Menu selected; // 현재 선택된 메뉴 
    public bool EnableOverlayPrevView;

    public int currentIndex;

    // 기본 설정된 상태에서는 0번째 메뉴가 베이스
    public virtual void Start()
    {
        // With no menus there is nothing to select, and overlays are left as they are.
        if(menus.Length==0)
        {
            return;
        }

        selected = menus[0];
        SelectMenu();

        foreach (Menu m in menus)
        {
            if (m.menuOverlay != null)
            {
                m.menuOverlay.gameObject.SetActive(false);
            }
        }
     
    }

    /// <summary>
    /// Shows the selected panel and hides every other active panel. currentIndex becomes the
    /// selected entry's position in menus.
    /// </summary>
    public virtual void SelectMenu() 
    {
        int i = 0;

        foreach (Menu m in menus)
        {
            if (selected == m)
            {
                m.panel.gameObject.SetActive(transform);
                currentIndex = i;
            }
            else
            {
                if (m.panel.gameObject.activeInHierarchy)
                {
                    m.panel.gameObject.SetActive(false);
                }
            }
            i++;
        }
    }

    /// <summary>
    /// Hides the panel and overlay at currentIndex and shows both for index. Only currentIndex is
    /// updated; selected keeps its earlier value.
    /// </summary>
    public virtual void SelectMenu(int index)
    {
        Menu current = menus[currentIndex];
        current.panel.gameObject.SetActive(false);
        if (current.menuOverlay != null)
        {
            current.menuOverlay.gameObject.SetActive(false);
        }

        Menu target = menus[index];
        target.panel.gameObject.SetActive(true);
        if (target.menuOverlay != null)
        {
            target.menuOverlay.gameObject.SetActive(true);
        }

        currentIndex = index;
    }

    public virtual void OnClick(Button target)
    {
        EffectSound.PlaySound(EffectSoundType.CLICK);
        // GetMenu returns the first entry whose button matches, or null if none does.
        selected = GetMenu(target);

        if (selected.menuOverlay != null)
        {
            // The clicked entry's hover overlay is hidden so it does not stay visible on the newly
            // selected tab.
            selected.menuOverlay.gameObject.SetActive(false);
        }

        SelectMenu();
    }

    public virtual RectTransform GetSelectedRect()
    {
        if (selected != null)
            return selected.panel;
        return null;
    }

    public virtual int GetCurrentSelectedIndex()
    {
        return currentIndex;
    }

    public virtual void OnOverlayEnter(Button target)
    {
        Menu currentTarget = GetMenu(target);
        if (currentTarget == null)
        {
            return;
        }

        if (currentTarget.menuOverlay == null)
        {
            return;
        }

        currentTarget.menuOverlay.gameObject.SetActive(true);

        // A preview swaps panels only for an entry that is not selected. OnOverlayExit reverses
        // the swap for the same entry.
        if (currentTarget != selected && EnableOverlayPrevView)
        {
            currentTarget.panel.gameObject.SetActive(true);
            selected.panel.gameObject.SetActive(false);
        }
    }


    public virtual void OnOverlayExit(Button target )
    {
        Menu currentTarget = GetMenu(target);

        if (currentTarget == null)
        {
            return;
        }

        if (currentTarget.menuOverlay == null)
        {
            return;
        }

        currentTarget.menuOverlay.gameObject.SetActive(false);   

        if (currentTarget != selected && EnableOverlayPrevView)
        {
            currentTarget.panel.gameObject.SetActive(false);
            selected.panel.gameObject.SetActive(true);
        }
    }

    public virtual Menu GetMenu(Button target) 
    {
        Menu currentTarget = null;

        foreach (Menu m in menus)
        {
            if (m.button == target)
            {
                currentTarget = m;
                break;
            }
        }

        return currentTarget;
    }

}
