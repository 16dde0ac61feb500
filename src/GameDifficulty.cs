/*
 * Lists four game difficulty levels as a serializable enum.
 */
using System;
using UnityEngine;

[Serializable]
public enum GameDifficulty {
    /// <summary>
    /// Implicit values run from 0 for Easy to 3 for Hell.
    /// </summary>
    Easy,	
    Medium,
    Hard,
    Hell
}
