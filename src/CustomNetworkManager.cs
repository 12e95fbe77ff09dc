/*
 * Declares a subclass of Unity's NetworkManager that adds no members of its own.
 */
using UnityEngine;

using UnityEngine.Networking;
using ExitGames.Client.Photon;

using Random = UnityEngine.Random;

public class CustomNetworkManager : NetworkManager {
}
