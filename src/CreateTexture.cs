/*
 * Start calls GenerateTexture, whose body is empty, so nothing is generated.
 */
using UnityEngine;

public class CreateTexture : MonoBehaviour
{
    #region Unity methods

    void Start()
    {
        GenerateTexture();
    }
    #endregion

    void GenerateTexture()
    {
    }
}
