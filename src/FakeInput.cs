/*
 * Wraps Input.GetKeyUp behind a static debug switch; when debug is false, every query returns
 * false.
 */
using UnityEngine;

public class FakeInput
{
    static bool debug = true;
    public static bool GetKeyUp(KeyCode key)
    {
        if (debug)
        {
            return Input.GetKeyUp(key);
        }
        return false;
    }
}
