 /// <summary>
 /// Screen aspect ratio classes AR16_9, AR4_3 and AR0.
 /// </summary>
 public enum PlatformAR
{
    AR16_9,
    AR4_3,
    AR0
}
