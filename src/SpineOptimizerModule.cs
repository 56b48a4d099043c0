/*
 * Spares the work of a unit's Spine skeleton while the unit is off screen. The owner calls Update
 * each frame. While the unit's position is outside the main camera's view the skeleton component
 * is switched off, and every interval seconds it is advanced once by all the time it missed; when
 * the unit comes into view the skeleton catches up and runs every frame again. With no main
 * camera the unit counts as seen.
 */
using Spine.Unity;
using UnityEngine;

public class SpineOptimizerModule
{
    /// <summary>
    /// How far past the edges of the view (in view widths and heights) a unit still counts as seen.
    /// </summary>
    private const float viewMargin = 0.1f;

    private SkeletonRenderer _renderer;
    private UnitModel _model;
    private float _interval;
    private float _elapsed;

    public SpineOptimizerModule(SkeletonRenderer renderer, UnitModel model) : this(renderer, model, 0.5f)
    {
    }

    /// <summary>
    /// interval: seconds between the skeleton's updates while the unit is off screen.
    /// </summary>
    public SpineOptimizerModule(SkeletonRenderer renderer, UnitModel model, float interval)
    {
        _renderer = renderer;
        _model = model;
        _interval = interval;
    }

    public void Update()
    {
        if (_renderer == null)
        {
            return;
        }
        if (IsVisible())
        {
            if (!_renderer.enabled)
            {
                CatchUp();
                _renderer.enabled = true;
            }
            return;
        }
        if (_renderer.enabled)
        {
            _renderer.enabled = false;
            _elapsed = 0f;
        }
        _elapsed += Time.deltaTime;
        if (_elapsed >= _interval)
        {
            CatchUp();
        }
    }

    private bool IsVisible()
    {
        Camera camera = Camera.main;
        if (camera == null)
        {
            return true;
        }
        Vector3 position = _model != null ? _model.GetCurrentViewPosition() : _renderer.transform.position;
        Vector3 view = camera.WorldToViewportPoint(position);
        return view.x >= -viewMargin && view.x <= 1f + viewMargin && view.y >= -viewMargin && view.y <= 1f + viewMargin;
    }

    /// <summary>
    /// Advances the switched-off skeleton by the time it missed and poses it.
    /// </summary>
    private void CatchUp()
    {
        if (_elapsed > 0f && _renderer.valid)
        {
            SkeletonAnimation animation = _renderer as SkeletonAnimation;
            if (animation != null)
            {
                animation.Update(_elapsed);
            }
            else
            {
                _renderer.skeleton.Update(_elapsed);
            }
            _renderer.skeleton.UpdateWorldTransform();
        }
        _elapsed = 0f;
    }
}
