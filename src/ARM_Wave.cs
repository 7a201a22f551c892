/*
 * Holds one wave's data: its Wave_Item list, timers, delay, value and music name.
 */
using UnityEngine;
using System.Collections.Generic;

public class ARM_Wave
{
    public List<Wave_Item> wave_item_list;
    public float delay;
    public float value;
    public string music = string.Empty;
    public float pre_wave_timer;
    public float wave_timer;
}
