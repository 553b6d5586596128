/// <summary>
/// Flags that choose which gun view parts run: audio, fire, bullet and shell.
/// </summary>
public struct ViewGunSettings
{
    public bool Audio;
    public bool Fire;
    public bool Bullet;
    public bool Shell;
}
