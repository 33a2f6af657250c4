/*
 * Requires a Light on its object; defines no behaviour itself.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class LightFlicker : MonoBehaviour
{
}
