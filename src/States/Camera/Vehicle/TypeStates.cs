namespace States.Camera.Vehicle {
    /// <summary>Подсостояния камеры транспорта: значение - ключ в CameraStateVehicle (SetVehicleMode(0) - машина)</summary>
    public enum TypeStates {
        StateCar = 0,
        StateAir = 1
    }
}
