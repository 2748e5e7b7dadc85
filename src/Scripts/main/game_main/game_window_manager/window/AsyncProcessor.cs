/*
 * An empty MonoBehaviour with no members of its own.
 */
using UniRx;
using UnityEngine;

public class AsyncProcessor : MonoBehaviour {}
