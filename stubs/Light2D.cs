// Stand-in for the 2D light: only its radius, nothing is lit.
using UnityEngine;

public class Light2D : MonoBehaviour
{
    public float LightRadius;
}
