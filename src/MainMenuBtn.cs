/*
 * Empty component whose Start and Update methods do nothing.
 */
using UnityEngine;
public class MainMenuBtn : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {

    }
}
