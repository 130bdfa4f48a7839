/*
 * Base race HUD whose virtual hooks are all empty, so subclasses override only what they need.
 */
using UnityEngine;

public class RaceHUDBase : MonoBehaviour
{

    public RaceHUDBase()
    {
    }

    public virtual void TurnOn()
    {
    }

    public virtual void Reset()
    {
    }

    public virtual void StartEndCount()
    {
    }
    public virtual void SetStamina(int newStamina)
    {
    }

    public virtual void RaceStartReal()
    {
    }
}
