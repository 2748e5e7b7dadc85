/*
 * Serializable record pairing an id with its ProCamera2D cinematic targets.
 */
using System;
using Com.LuisPedroFonseca.ProCamera2D;

[Serializable]
public class CinematicsData
{
    public string Id;
    public CinematicTarget[] CinematicsTargets;
}
