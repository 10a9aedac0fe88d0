/*
 * Switches this Text's font texture to point filtering, in edit mode too.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class FontFilter: MonoBehaviour {
    void Start() {
        GetComponent<Text> ().font.material.mainTexture.filterMode = FilterMode.Point;
    }
}
