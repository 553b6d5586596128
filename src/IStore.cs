/*
 * Store contract with a ShopType, item lookup by category, ID and extra ID, and a message for each
 * status.
 */
using UnityEngine;

 public interface IStore
 {
     ShopType Type { get; }

     IShopModel GetShopModel(int category, int id,int add_ID);

     string StatusMessage(StatusModelShop status);
 }
