using UnityEngine;
using DG.Tweening;

/// <summary>
/// RascalSpawner's appearance effect, the reverse of doRascalDisappearanceEffect.
/// </summary>
public partial class RascalSpawner {
    public void doRascalAppearanceEffect(Passenger p, bool playSfx = true){
        p.isFrozen = true;
        p.setVisible(true);
        if(playSfx){
            AudioManager.playOneShot(AudioManager.Instance.getAudioBank().sfxRascalAppear);
        }
        for (int i = 0; i < p.idleSprites.Length; i++)
        {
            // Faded in from clear; like the disappearance, the callback runs once for each sprite.
            Color c = p.idleSprites [i].color;
            p.idleSprites [i].color = new Color (c.r, c.g, c.b, 0f);
            p.idleSprites [i].DOFade (1f, 0.85f).OnComplete (() => { onRascalAppearanceEffectComplete(p); });
        }
    }
}
