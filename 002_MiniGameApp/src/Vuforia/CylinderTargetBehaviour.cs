/*
 * Empty concrete subclass, so the abstract base can be attached as a component.
 */
using UnityEngine;

namespace Vuforia
{
	public class CylinderTargetBehaviour : CylinderTargetAbstractBehaviour 
	{
	}
}
