/*
 * Empty base type that UIManager.GetUI searches for; OrderCallback is a void delegate that takes
 * no arguments.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{
}

public delegate void OrderCallback();
