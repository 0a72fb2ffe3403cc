/*
 * Names effect slots by index, so SND_LIST.coin plays slot 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public enum SND_LIST
{
explosion=0,
coin,
jump_up,
powerup,
};
