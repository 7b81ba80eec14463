/*
 * Serializable data for footsteps: named sets of step clips, textures paired with a surface index,
 * and enums for controller kind and trigger mode.
 */
using UnityEngine.Rendering;
using UnityEngine;
using System;

[Serializable]
public struct SurfaceDefinition{
	public string name;
	public AudioClip[] footsteps;
}

[Serializable]
public struct RegisteredMaterial{
	public Texture texture;
	public int surfaceIndex;
}

namespace Footsteps {
	public enum ControllerType {
		RIGIDBODY,
		CHARACTER_CONTROLLER
	}
	public enum TriggeredBy {
		COLLISION_DETECTION,
		TRAVELED_DISTANCE
	}
}
