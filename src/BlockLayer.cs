/*
 * Keeps a static stack of live block layers: each instance registers in Awake and leaves in
 * OnDestroy, Show instantiates one from Resources, and Remove destroys the most recently
 * registered one.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockLayer : MonoBehaviour
{
	static List<BlockLayer> blocks = new List<BlockLayer>();

	void Awake()
	{
		blocks.Add (this);
	}

	void OnDestroy()
	{
		blocks.Remove (this);
	}

	public static void Show(string name = "BlockLayer2")
	{
		GameObject.Instantiate(Resources.Load<BlockLayer>(name));
	}

	public static void Remove(float delay = 0f)
	{
		if (blocks.Count > 0)
		{
			BlockLayer bl = blocks[blocks.Count - 1];
			// The entry leaves the list at once even when destruction is delayed, so the next call
			// takes the layer below.
			blocks.RemoveAt(blocks.Count -1);
			if(delay > 0f)
            {
				GameObject.Destroy(bl.gameObject, delay);
			}
            else
            {
			    GameObject.Destroy(bl.gameObject);
            }
		}
	}
}
