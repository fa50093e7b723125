using UnityEngine;
using DigitalRuby.Tween;

/// <summary>
/// The start angle is stored but has no behaviour attached to it.
/// </summary>
public class PlayerAnim : MonoBehaviour
{
    private float startAngle = -15;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
