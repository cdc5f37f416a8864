/*
 * Sets the layer of a GameObject and every descendant, recursing depth-first through the Transform
 * hierarchy, with overloads taking either a layer name or a layer index.
 */
using UnityEngine;

public static class Utilities {
    public static void ChangeLayersRecursively(Transform transform, string layerName) {
        transform.gameObject.layer = LayerMask.NameToLayer(layerName);
        foreach (Transform child in transform) {
            ChangeLayersRecursively(child, layerName);
        }
    }

    public static void ChangeLayersRecursively(Transform transform, int layer) {
        transform.gameObject.layer = layer;
        foreach (Transform child in transform) {
            ChangeLayersRecursively(child, layer);
        }
    }	
}
