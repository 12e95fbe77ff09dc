/*
 * Works in edit mode as well as play mode: ticking apply makes the next Update copy this Image's
 * rendering material and set its UI depth-test comparison on the copy.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Rendering;
 
[ExecuteInEditMode]
public class CustomRenderQueue: MonoBehaviour
{
    public bool apply;
    public CompareFunction comparison = CompareFunction.Always;
 
    void Update()
    {
        if (apply)
        {
            // The flag is cleared first, so one tick of apply makes one new material.
            apply = false;
 
            Debug.Log("Updated material val");
 
            Image img = GetComponent<Image>();
 
            Material sourceMat = img.materialForRendering;
            // The copy keeps the change off the material that other graphics may share.
            Material newMat = new Material(sourceMat);
            newMat.SetInt("unity_GUIZTestMode", (int)comparison);
            img.material = newMat;
        }
    }
}
