/*
 * Extension checks on VehicleInfo. The category-only overloads compare VehicleType, while the kind
 * overloads pass the category and kind as integers to ID.Check through Is.
 */
using UnityEngine;

public static class VehicleHelper
{
	public static bool Is(this VehicleInfo veh, CategoryVehicle category, int kind)
	{
		return veh.ID.Check((int)category, kind);
	}

	public static bool IsCar(this VehicleInfo veh)
	{
		return veh.VehicleType == CategoryVehicle.CAR;
	}

	public static bool IsCar(this VehicleInfo veh, CarsKinds kind)
	{
		return veh.Is(CategoryVehicle.CAR, (int)kind);
	}

	public static bool IsMoto(this VehicleInfo veh)
	{
		return veh.VehicleType == CategoryVehicle.MOTORCYCLE;
	}

	public static bool IsMoto(this VehicleInfo veh, MotoKinds kind)
	{
		return veh.Is(CategoryVehicle.MOTORCYCLE, (int)kind);
	}

	public static bool IsFly(this VehicleInfo veh)
	{
		return veh.VehicleType == CategoryVehicle.FLY;
	}

	public static bool IsFly(this VehicleInfo veh, FlyKinds kind)
	{
		return veh.Is(CategoryVehicle.FLY, (int)kind);
	}
}
