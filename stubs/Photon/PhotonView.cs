// Stand-in for Photon PUN classic's PhotonView: plain headless replacement, not the real Photon library.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public class PhotonView : Photon.MonoBehaviour
{
    public int viewID { get; set; }
    public int ownerId { get; set; }
    public object[] instantiationData { get; internal set; }

    public PhotonPlayer owner
    {
        get { return PhotonPlayer.Find(ownerId); }
    }

    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || (owner == null && PhotonNetwork.isMasterClient); }
    }

    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (!CanSend(methodName))
        {
            return;
        }
        // Every other target includes this client; the master client is this client whenever it is master.
        if (target != PhotonTargets.MasterClient || PhotonNetwork.isMasterClient)
        {
            // Runs the call at once and only on this client. PUN itself also sends the call to the
            // other players, keeps AllBuffered calls on the server for players who join later, and
            // runs AllViaServer calls locally only after the server echoes them back.
            ExecuteRpc(methodName, parameters);
        }
    }

    public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters)
    {
        if (!CanSend(methodName))
        {
            return;
        }
        if (targetPlayer == null)
        {
            Debug.LogError("RPC can't be sent to target PhotonPlayer being null! Did not send \"" + methodName + "\" call.");
            return;
        }
        if (targetPlayer.ID == PhotonNetwork.player.ID)
        {
            // A call for any other player is dropped here without a message, whereas PUN sends it
            // to that player.
            ExecuteRpc(methodName, parameters);
        }
    }

    private static bool CanSend(string methodName)
    {
        if (PhotonNetwork.room == null)
        {
            Debug.LogWarning("RPCs can only be sent in rooms. Call of \"" + methodName + "\" gets executed locally only, if at all.");
            return false;
        }
        return true;
    }

    private void ExecuteRpc(string methodName, object[] parameters)
    {
        parameters = parameters ?? new object[0];
        int receivers = 0;
        foreach (UnityEngine.MonoBehaviour behaviour in GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (behaviour == null)
            {
                continue;
            }
            foreach (MethodInfo method in RpcMethods(behaviour.GetType(), methodName))
            {
                object[] args = ArgumentsFor(method.GetParameters(), parameters);
                if (args == null)
                {
                    continue;
                }
                receivers++;
                try
                {
                    method.Invoke(behaviour, args);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
        if (receivers == 0)
        {
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] property that takes " + parameters.Length + " argument(s).");
        }
    }

    private object[] ArgumentsFor(ParameterInfo[] methodParameters, object[] parameters)
    {
        if (methodParameters.Length == parameters.Length && TypesMatch(methodParameters, parameters))
        {
            return parameters;
        }
        if (methodParameters.Length == parameters.Length + 1
            && methodParameters[parameters.Length].ParameterType == typeof(PhotonMessageInfo)
            && TypesMatch(methodParameters, parameters))
        {
            object[] args = new object[parameters.Length + 1];
            parameters.CopyTo(args, 0);
            // Passed in empty, unlike in PUN, which fills in the sender, timestamp and view of the
            // call.
            args[parameters.Length] = new PhotonMessageInfo();
            return args;
        }
        return null;
    }

    // PUN's own check: a value fits a parameter of its type (or a base), an enum fits its underlying type, null fits anything.
    private static bool TypesMatch(ParameterInfo[] methodParameters, object[] parameters)
    {
        for (int i = 0; i < parameters.Length; i++)
        {
            Type type = parameters[i] == null ? null : parameters[i].GetType();
            Type expected = methodParameters[i].ParameterType;
            if (type != null && !expected.IsAssignableFrom(type) && !(type.IsEnum && Enum.GetUnderlyingType(type).IsAssignableFrom(expected)))
            {
                return false;
            }
        }
        return true;
    }

    private static IEnumerable<MethodInfo> RpcMethods(Type type, string methodName)
    {
        for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (method.Name == methodName && method.IsDefined(typeof(PunRPC), false))
                {
                    yield return method;
                }
            }
        }
    }
}
