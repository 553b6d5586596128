/*
 * Declares the house inventory contracts: an element of one category has a name, an availability
 * flag and status text, and hands out models looked up by category, id and add_ID, each with
 * selection and status checks.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using SimpleJSON;
using House;

namespace House
{
    public enum HouseElementType
    { 
        Weapons,
        Clothes,
        Vehicles,
        /// <summary>
        /// LAST comes after the real categories, so its value 3 equals their count.
        /// </summary>
        LAST
    }
    public interface IHouseModel
    {
        Model GetModel { get; }
        bool Select(bool state);
        bool CanSelect(bool state);
        StatusModelHouse GetStatus();
        bool IsUsed();
    }
    public interface IHouseElement
    {
        string Name { get; }
        bool IsAvailable { get; }
        string StatusMessage(StatusModelHouse status);
        IHouseModel GetHouseModel(int category, int id, int add_ID);
        HouseElementType GetHouseType();
    }
}
