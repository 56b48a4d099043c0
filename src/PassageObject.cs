using UnityEngine;

/// <summary>
/// The view of one passage of the map, made by SefiraMapLayer for its model and standing at the
/// model's position.
/// </summary>
public class PassageObject : MonoBehaviour
{
    public SpaceObjectType type = SpaceObjectType.NONE;

    private PassageObjectModel _model;

    public PassageObjectModel model
    {
        get { return _model; }
    }

    public void Init(PassageObjectModel model)
    {
        _model = model;
        transform.position = model.position;
        switch (model.GetPassageType())
        {
            case PassageType.HORIZONTAL:
                type = model.GetWidth() > 10f ? SpaceObjectType.HUBLONG : SpaceObjectType.HUBSHORT;
                break;
            case PassageType.ISOLATEROOM:
                type = SpaceObjectType.ISOLATE;
                break;
            default:
                type = SpaceObjectType.NONE;
                break;
        }
    }
}
