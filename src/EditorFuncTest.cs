/*
 * Debug actions for play testing. They toggle the GO panel, hit the current player with a
 * DamageEffect of 1000 or 7 through its IReceiver, take 50000 money, add 1000 gems and force a
 * fall-back state.
 */
using UnityEngine;

public class EditorFuncTest : MonoBehaviour {
    public GameObject GO;
    private int state = 0;
    private void Awake() {
        // Destroy takes effect at the end of the frame, so the next line still runs and records
        // whether GO starts active.
        Destroy(gameObject);
        state = GO.activeSelf ? 1 : 0;
    }


    [Obfuscator.Attribute.DoNotRename]
    public void DeactivePanel() {
        // state alternates 0, 1, 0, so each call flips GO from the state recorded in Awake.
        state = (state + 1) % 2;
        if (GO != null)
            GO.SetActive(state == 1);
    }
    [Obfuscator.Attribute.DoNotRename]
    [ContextMenu("Kill")]
    public void KillPlayer() {
        var t = Player.CurrentObjectPlayerControl.GetComponent<IReceiver>();
        if (t != null && t.EffectReceiver != null) {
            DamageEffect de = new DamageEffect();
            de.Damage = 1000;
            t.EffectReceiver.SetEffect(de, null);
        }
    }

    [Obfuscator.Attribute.DoNotRename]
    [ContextMenu("Damage")]
    public void Takedamage() {
        var t = Player.CurrentObjectPlayerControl.GetComponent<IReceiver>();
        if (t != null && t.EffectReceiver != null) {
            DamageEffect de = new DamageEffect();
            de.Damage = 7;
            t.EffectReceiver.SetEffect(de, null);
        }
    }
    [Obfuscator.Attribute.DoNotRename]
    [ContextMenu("Money")]
    public void TakeMoney() {
        MonoSingleton<PlayerController>.I.ControlCurrency.Money -= 50000;
    }
    [Obfuscator.Attribute.DoNotRename]
    [ContextMenu("Gems")]
    public void TakeGems() {
        MonoSingleton<PlayerController>.I.ControlCurrency.Gems += 1000;
    }
    [Obfuscator.Attribute.DoNotRename]
    [ContextMenu("FallBack")]
    public void FallBack() {
        MonoSingleton<PlayerController>.I.PlayerTarget.MoveControl.SetFallState(CharacterFallState.FallBack);
    }
}
