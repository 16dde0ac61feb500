/*
 * Lazy singleton that holds a list of RectTransforms meant to block input. The getter returns the
 * cached instance, otherwise finds one in the scene, and otherwise creates a new GameObject
 * carrying the component.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    private static InputManager _instance;

    public static InputManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<InputManager>();

                if (_instance == null)
                {
                    _instance = new GameObject("InputManager").AddComponent<InputManager>();
                }
            }

            return _instance;
        }
    }

    void Awake()
    {
        // Overwrites any cached instance, so the latest one to wake becomes Instance.
        _instance = this;
    }

    public List<RectTransform> TransformsPreventingInput = new List<RectTransform>();
}
