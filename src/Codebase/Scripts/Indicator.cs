/*
 * Drives a lamp's emission from a registry value named after its GameObject, keeping the lamp off,
 * solid or blinking. ResetTexture builds a per-lamp copy of the material with the texture as both
 * albedo and emission map. TurnOn and TurnOff then only switch the emission colour between white
 * and black. Update reads the mode every frame, lets any non-OFF debug mode override it, and
 * changes the material only when the lit state has to flip.
 */
using UnityEngine;

public class Indicator : MonoBehaviour {
    public Material IndicatorMaterial;
    public Texture Texture;

    public LightMode DebugLightMode = LightMode.OFF;

    private bool isLit = false;
    private float toggleIn = 0;

    /// <summary>
    /// Looked up on first use inside ResetTexture, so that method also works when run from the
    /// context menu before Start.
    /// </summary>
    MeshRenderer meshRenderer;
    float blinkDelay = 0.15f;
    // Use this for initialization
    void Start() {
        ResetTexture();
    }

    [ContextMenu("Reset Texture")]
    public void ResetTexture() {
        if (meshRenderer == null)
            meshRenderer = GetComponentInChildren<MeshRenderer>();
        Material mat = new Material(IndicatorMaterial);
        mat.mainTexture = Texture;
        mat.SetTexture("_EmissionMap", Texture);
        meshRenderer.material = mat;
        TurnOff();
    }

    void TurnOff() {
        isLit = false;
        Material mat = meshRenderer.material;
        mat.SetColor("_EmissionColor", Color.black);
    }

    void TurnOn() {
        isLit = true;
        Material mat = meshRenderer.material;
        mat.SetColor("_EmissionColor", Color.white);
    }

    // Update is called once per frame
    void Update() {
        LightMode mode = (LightMode)Registry.current.GetValue(gameObject.name, 0);
        if (DebugLightMode != LightMode.OFF) {
            mode = DebugLightMode;
        }
        if (mode == LightMode.OFF && isLit) {
            TurnOff();
        } else if (mode == LightMode.SOLID && !isLit) {
            TurnOn();
        } else if (mode == LightMode.BLINK) {
            // Blinking toggles every blinkDelay seconds, and because toggleIn starts at 0 the
            // first BLINK frame toggles at once.
            toggleIn -= Time.deltaTime;
            if (toggleIn <= 0) {
                if (isLit) TurnOff();
                else TurnOn();
                toggleIn = blinkDelay;
            }
        }
    }
}
