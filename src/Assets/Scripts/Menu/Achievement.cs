/*
 * An empty component that marks the missions page for MenuScript's reference.
 */
using UnityEngine;

public class Achievement : MonoBehaviour {
}
