/// <summary>
/// Marker: a script that CopyScriptsToPrefab must not copy onto the target object.
/// </summary>
public interface INonCopybleScript
{
}
