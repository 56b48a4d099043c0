/// <summary>
/// The direction a recoil shakes in: sideways, up and down, or both.
/// </summary>
public enum CameraRecoilType
{
    Width,
    Height,
    Both
}
