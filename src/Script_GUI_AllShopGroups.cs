/*
 * Defines a Unity component whose Start and Update callbacks both have empty bodies.
 */
using UnityEngine;

public class Script_GUI_AllShopGroups : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
