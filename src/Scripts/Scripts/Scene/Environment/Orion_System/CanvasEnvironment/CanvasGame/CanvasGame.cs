/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class CanvasGame : MonoBehaviour {

}
