/*
 * Adds no code to AmplifyBloomBase, only attributes requiring a Camera and listing it under the
 * Image Effects menu.
 */
using UnityEngine;
using System;

namespace AmplifyBloom
{
	[Serializable]
	[RequireComponent( typeof( Camera ) )]
	[ExecuteInEditMode]
	[AddComponentMenu( "Image Effects/Amplify Bloom" )]
	sealed public class AmplifyBloomEffect : AmplifyBloomBase
	{

	}
}
