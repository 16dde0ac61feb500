/*
 * Pairs chain settings with a serializable list of tween data entries of one type.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class GoTweenExtendedDataCollection<T> where T : GoTweenExtendedData
{
	public GoTweenChainData ChainData;
	public List<T> Collection = new List<T>();
}
