/*
 * Puts a blur shader material on the object's SpriteRenderer or MeshRenderer and pushes the
 * inspector alpha and blur values into it on every Update, in edit mode too. OnEnable assigns
 * either a caller-provided ForceMaterial, retargeted to the blur shader, or a newly built
 * temporary material. Update uses ShaderChange to track whether ForceMaterial has been applied,
 * and it falls back to a fresh temporary material when ForceMaterial is cleared. OnDisable and
 * edit-mode OnDestroy restore a default sprite material built in OnEnable. CallUpdate lets other
 * code run the same Update step outside the Unity loop.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
[AddComponentMenu("2DxFX/Standard/Spine/Blur")]
public class _FX_Blur_Spine : MonoBehaviour
{
    [HideInInspector]
    public Material ForceMaterial;
    [HideInInspector]
    public int ShaderChange = 0;
    private Material tempMaterial;
    /// <summary>
    /// Built once in OnEnable from Sprites/Default, then restored by OnDisable and edit-mode
    /// OnDestroy.
    /// </summary>
    private Material defaultMaterial;

    [HideInInspector]
    public bool ActiveChange = true;
    private string shader = "2DxFX/Standard/Blur";


    [HideInInspector]
    [Range(0, 1)]
    public float _Alpha = 1;
    [HideInInspector]
    [Range(0, 10)]
    public float Blur = 4f;


    void Start()
    {
        // Resetting to 0 makes the first Update apply ForceMaterial again if one is set.
        this.ShaderChange = 0;
    }

    public void CallUpdate()
    {
        this.Update();
    }

    void Update()
    {
        if (this.ShaderChange == 0)
        {
            if (this.ForceMaterial != null)
            {
                this.ShaderChange = 1;
                if (this.tempMaterial != null)
                {
                    // Releases the temporary material this component built before ForceMaterial
                    // takes its place.
                    DestroyImmediate(this.tempMaterial);

                }

                if (this.gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    this.GetComponent<Renderer>().sharedMaterial = this.ForceMaterial;
                }

                if (this.gameObject.GetComponent<MeshRenderer>() != null)
                {
                    this.GetComponent<MeshRenderer>().sharedMaterial = this.ForceMaterial;
                }
                this.ForceMaterial.hideFlags = HideFlags.None;

                // The shader is replaced on the ForceMaterial object itself, so any other renderer
                // sharing that material switches as well.
                this.ForceMaterial.shader = Shader.Find(this.shader);
            }
        }


        // ForceMaterial was cleared after being applied, so a fresh temporary material is built
        // from the blur shader and the state goes back to 0.
        if (this.ForceMaterial == null && this.ShaderChange == 1)
        {
            if (this.tempMaterial != null)
            {
                DestroyImmediate(this.tempMaterial);
            }

            this.tempMaterial = new Material(Shader.Find(this.shader));
            this.tempMaterial.hideFlags = HideFlags.None;

            if (this.gameObject.GetComponent<SpriteRenderer>() != null)
            {
                this.GetComponent<Renderer>().sharedMaterial = this.tempMaterial;

            }
            if (this.gameObject.GetComponent<MeshRenderer>() != null)
            {
                this.GetComponent<MeshRenderer>().sharedMaterial = this.tempMaterial;

            }

            this.ShaderChange = 0;
        }




        // Values go into sharedMaterial, so every renderer using that material gets them. _Alpha
        // is inverted, so an inspector value of 0.25 writes 0.75, and Blur goes to the _Distortion
        // property. With neither renderer present, nothing is written.
        if (this.ActiveChange == true)
        {
            if (this.gameObject.GetComponent<SpriteRenderer>() != null)
            {
                this.GetComponent<Renderer>().sharedMaterial.SetFloat("_Alpha", 1 - this._Alpha);
                this.GetComponent<Renderer>().sharedMaterial.SetFloat("_Distortion", this.Blur);
            }

            if (this.gameObject.GetComponent<MeshRenderer>() != null)
            {
                this.GetComponent<Renderer>().sharedMaterial.SetFloat("_Alpha", 1 - this._Alpha);
                this.GetComponent<Renderer>().sharedMaterial.SetFloat("_Distortion", this.Blur);
            }



        }


    }

    void OnDestroy()
    {
        // Runs only in the editor outside play mode: the temporary material is destroyed, and the
        // default sprite material is put back while the GameObject itself is active.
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
                    if (this.gameObject.GetComponent<MeshRenderer>() != null)
                    {
                        this.GetComponent<Renderer>().sharedMaterial = this.defaultMaterial;
                        this.GetComponent<Renderer>().sharedMaterial.hideFlags = HideFlags.None;

                    }
                }
            }
        }

    }


    void OnDisable()
    {
        // activeSelf is false when the whole GameObject is being deactivated, so the default
        // material is restored only when this component alone is disabled.
        if (this.gameObject.activeSelf == true)
        {
            if (this.defaultMaterial != null)
            {
                if (this.gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    GetComponent<Renderer>().sharedMaterial = this.defaultMaterial;
                    this.GetComponent<Renderer>().sharedMaterial.hideFlags = HideFlags.None;

                }
                if (this.gameObject.GetComponent<MeshRenderer>() != null)
                {
                    this.GetComponent<Renderer>().sharedMaterial = this.defaultMaterial;
                    this.GetComponent<Renderer>().sharedMaterial.hideFlags = HideFlags.None;

                }
            }
        }
    }


    void OnEnable()
    {
        if (this.defaultMaterial == null)
        {
            this.defaultMaterial = new Material(Shader.Find("Sprites/Default"));

        }

        // Without ForceMaterial, a new temporary blur material is built and assigned and
        // ActiveChange is forced on. Otherwise ForceMaterial is retargeted to the blur shader and
        // assigned.
        if (this.ForceMaterial == null)
        {
            this.ActiveChange = true;
            this.tempMaterial = new Material(Shader.Find(shader));
            this.tempMaterial.hideFlags = HideFlags.None;
            if (this.gameObject.GetComponent<SpriteRenderer>() != null)
            {
                GetComponent<Renderer>().sharedMaterial = this.tempMaterial;
            }
            if (this.gameObject.GetComponent<MeshRenderer>() != null)
            {
                this.GetComponent<Renderer>().sharedMaterial = this.tempMaterial;
            }
        }
        else
        {
            this.ForceMaterial.shader = Shader.Find(shader);
            this.ForceMaterial.hideFlags = HideFlags.None;
            if (this.gameObject.GetComponent<SpriteRenderer>() != null)
            {
                GetComponent<Renderer>().sharedMaterial = this.ForceMaterial;
            }

            if (this.gameObject.GetComponent<MeshRenderer>() != null)
            {
                this.GetComponent<Renderer>().sharedMaterial = this.ForceMaterial;
            }
        }
    }




}
