/*
 * Applies a serialized sorting layer name and order in layer to every Renderer on this GameObject,
 * both on Awake and whenever the inspector values change.
 */
using UnityEngine;

public class SortingLayer : MonoBehaviour
{
	[SerializeField]
	private int    orderInLayer;
	[SerializeField]
	private string layerName    = "Default";

    private void Awake()
    {
        LayerName    = layerName;
        OrderInLayer = orderInLayer;
    }

    private void OnValidate()
    {
        LayerName    = layerName;
        OrderInLayer = orderInLayer;
    }

    public string LayerName
	{
		set
		{
			layerName = value;
			// Only Renderers on this same GameObject are changed; children are left as they are.
			foreach (var renderer in GetComponents<Renderer>())
			{
				renderer.sortingLayerName = layerName;
			}
		}
	}

	public int OrderInLayer
	{
		set
		{
			orderInLayer = value;
            foreach (var renderer in GetComponents<Renderer>())
            {
                renderer.sortingOrder = orderInLayer;
            }
        }
	}
}
