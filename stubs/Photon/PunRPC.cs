// Stand-in for Photon PUN classic's PunRPC attribute: plain headless replacement, not the real Photon library.
using System;

[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}
