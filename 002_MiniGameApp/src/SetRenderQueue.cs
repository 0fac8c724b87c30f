/*
 * On Start, assigns render queue values by index to this renderer's materials, stopping at the
 * shorter of the two arrays.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour {
	[SerializeField]
	protected int[] m_queues = new int[]{3000};
	
	protected void Start() {
		Material[] materials = GetComponent<Renderer>().materials;
		// With the default single entry, only the first material is set, to 3000.
		for(int i = 0; i < materials.Length && i < m_queues.Length; ++i) {
			materials[i].renderQueue = m_queues[i];
		}
	}
}
