 /// <summary>
 /// Object kinds SHOP and HOUSE, with LAST as the final value.
 /// </summary>
 public enum MyObjectType
 {
     SHOP,HOUSE,LAST
 }
