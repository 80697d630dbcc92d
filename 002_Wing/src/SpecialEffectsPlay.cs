/*
 * Each call to Effect switches between showing the effect object while playing both gun sounds,
 * and hiding it while stopping them; with a null effect object nothing happens.
 */
using UnityEngine;

public class SpecialEffectsPlay : MonoBehaviour
{
    private bool is_SpecialEffectsPlay = true;

    public GameObject is_SpecialEffects;

    public AudioSource is_Gun1;

    public AudioSource is_Gun2;

    public void Effect()
    {
        if (is_SpecialEffectsPlay && is_SpecialEffects != null )
        {
            is_SpecialEffects.SetActive(true);
            is_Gun1.Play();
            is_Gun2.Play();
            is_SpecialEffectsPlay = false;
        }
        else if (is_SpecialEffects != null)
        {
            is_SpecialEffects.SetActive(false);
            is_Gun1.Stop();
            is_Gun2.Stop();
            is_SpecialEffectsPlay = true;
        }
    }
}
