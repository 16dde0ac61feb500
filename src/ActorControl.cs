using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Named control values written by subclasses through Set. Keys are lower-cased, so "Fire 1" is
/// stored as "fire 1" and lookups ignore case.
/// </summary>
public abstract class ActorControl : MonoBehaviour {

    public const string Horizontal = "Horizontal";
    public const string Vertical = "Vertical";
    public const string Jump = "Jump";
    public const string Duck = "Duck";
    public const string Fire1 = "Fire 1";

    [Header("Control")]
    public Dictionary<string, float> Inputs = new Dictionary<string, float>();
    public Dictionary<string, float> LastFrameInputs = new Dictionary<string, float>();

    /// <summary>
    /// Get the last frame value of control, used if we want to compare buttons
    /// </summary>
    /// <param name="control"></param>
    /// <returns></returns>
    public float GetLastFrame(string control) {
        // A control never set reads as 0.
        control = control.ToLowerInvariant();
        if (LastFrameInputs.ContainsKey(control)) {
            return LastFrameInputs[control];
        }
        return 0f;
    }
    /// <summary>
    /// Get the value of control, how "pressed" it is, what state it currently is in
    /// </summary>
    /// <param name="control"></param>
    /// <returns></returns>
    public float Get(string control) {
        // A control never set reads as 0, the same as released.
        control = control.ToLowerInvariant();
        if (Inputs.ContainsKey(control)) {
            return Inputs[control];
        }
        return 0f;
    }

    /// <summary>
    /// Set the value of control
    /// </summary>
    /// <param name="control"></param>
    /// <param name="value"></param>
    protected void Set(string control, float value) {
        // The old value moves to LastFrameInputs on every Set, so it holds the value before the
        // latest Set. That is the previous frame only if Set runs once per frame.
        control = control.ToLowerInvariant();
        if(!LastFrameInputs.ContainsKey(control)) {
            LastFrameInputs.Add(control, Get(control));
        } else {
            LastFrameInputs[control] = Get(control);
        }
        if (!Inputs.ContainsKey(control)) {
            Inputs.Add(control, value);
        } else {
            Inputs[control] = value;
        }
    }
}
