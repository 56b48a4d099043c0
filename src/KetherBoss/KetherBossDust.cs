/*
 * Places and scales dust under the main camera in proportion to its orthographic size, every frame
 * and also in the editor.
 */
using UnityEngine;

namespace KetherBoss
{
    [ExecuteInEditMode]
    public class KetherBossDust : MonoBehaviour
    {
        private Camera camera;
        public float _stdOrtho = 8.5f;
        public float _stdY = 6.5f;
        public bool calculateScale = true;

        void Awake()
        {
            camera = Camera.main;
        }


        // Update is called once per frame
        void Update()
        {
            Calculate();
        }

        void Calculate()
        {
            // At size 17 the rate is 2, giving local position (0, 13, 10) and scale (2, 1, 2).
            float rate = camera.orthographicSize / _stdOrtho;
            Vector3 val = new Vector3(rate, 1, rate);
            Vector3 tr = new Vector3(0, _stdY * rate, 10);
            transform.localPosition = tr;
            if (calculateScale)
            {
                transform.localScale = val;
            }
        }

        void OnEnable()
        {
            Calculate();
        }
    }
}
