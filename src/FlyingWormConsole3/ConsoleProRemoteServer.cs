/*
 * Holds remote-console settings, but Awake only logs that the server is disabled in release builds
 * and starts nothing.
 */
using UnityEngine;
using System;

namespace FlyingWormConsole3
{
	public class ConsoleProRemoteServer : MonoBehaviour
	{
		public bool useNATPunch = false;
		public int port = 51000;

		public void Awake()
		{
			Debug.Log("Console Pro Remote Server is disabled in release mode, please use a Development build or define DEBUG to use it");
			return; // This script is stubbed for release

		}
	}

}
