 /// <summary>
 /// Button sprite styles: red, green, neutral or unique.
 /// </summary>
 public enum TypeSpriteButton
 {
     Red,Green,Neutral,Unique
 }
