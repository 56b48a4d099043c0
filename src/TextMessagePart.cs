using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class TextMessagePart : MonoBehaviour
{
    void Start()
    {
        // Edges are computed around (0,0) in local space, so the quad matches the view only if
        // this object sits at the camera's center.
        var screenPos = new Vector2(0, 0); //화면상 스크린 좌표
        var c = Camera.main.orthographicSize; //정사영 사이즈
        var ca = c * Camera.main.aspect; //aspect를 곱해서 폭 구하기
        var screen_left = screenPos.x - ca; //화면 왼쪽 X 좌표 구하기
        var screen_top = screenPos.y + c; ; //화면 상단 Y좌표 구하기
        var screen_right = screenPos.x + ca; //화면 오른쪽 X 좌표 구하기
        var screen_bottom = screenPos.y - c; //화면 하단 Y 좌표 구하기
        // Moves the bottom edge up so the quad covers only the top 20% of the view: with
        // orthographicSize 5, top is 5 and bottom becomes 5 - 10 * 0.2 = 3.
        screen_bottom = screen_top - (screen_top - screen_bottom) * 0.2f;

        var mesh = GetComponent<MeshFilter>().mesh;
        mesh.Clear();

        mesh.vertices = new Vector3[] {
            new Vector3(screen_left, screen_top, 0),
            new Vector3(screen_right, screen_top, 0),
            new Vector3(screen_right, screen_bottom, 0),
            new Vector3(screen_left, screen_bottom, 0)
        };
        mesh.uv = new Vector2[] {
            new Vector2(0, 1), //왼쪽 위
            new Vector2(1, 1), //오른쪽 위
            new Vector2(1, 0), //오른쪽 하단
            new Vector2(0, 0)  //왼쪽 하단
        };
        // Two triangles, 0-1-2 and 0-2-3, share the diagonal from top-left to bottom-right to fill
        // the quad.
        mesh.triangles = new int[] { 0, 1, 2, 0, 2, 3 };
        var color = new Color(0.5f, 1.0f, 1.0f, 1.0f);
        mesh.colors = new Color[] { color, color, color, color };
    }
}
