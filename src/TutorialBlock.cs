/*
 * Holds references to a tutorial root, block and arrow object.
 */
using UnityEngine;


public class TutorialBlock : MonoBehaviour
{
        public GameObject Root;
        public GameObject Block;
	public GameObject Arrow;


}
