/*
 * One wave entry: a robot name, a delay and an entry point id.
 */
using UnityEngine;

public class Wave_Item
{
    public string robot;
    public float delay;
    public string entry_point_id;
}
