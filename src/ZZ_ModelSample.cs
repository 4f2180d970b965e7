/*
 * Unity component whose Start and Update hooks contain no code.
 */
using UnityEngine;

public class ZZ_ModelSample : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {

    }
}
