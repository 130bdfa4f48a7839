/*
 * Power item whose use calls the horse's UseOats.
 */
using UnityEngine;

public class OatsPowerItem : PowerItemBase
{
    public override void UseObject(HorsePlayer horsePlayer)
    {
        horsePlayer.UseOats();
    }
}
