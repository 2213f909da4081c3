/*
 * An empty component that marks the top-list page for MenuScript.
 */
using UnityEngine;

public class TopListScript : MonoBehaviour {
}
