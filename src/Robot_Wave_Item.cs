/*
 * Pairs a robot type name with a count.
 */
using UnityEngine;

public class Robot_Wave_Item
{
    public string robot_type;
    public int count;
}
