namespace States.Camera.Character {
    /// <summary>Подсостояния камеры персонажа: значение - ключ состояния в CameraStateCharacter (SetMode)</summary>
    public enum TypeStates {
        /// <summary>Обычное ручное слежение (состояние по умолчанию)</summary>
        StateDefault = CameraStateCharacter.MANUAL_DEFAULT,
        /// <summary>Прицеливание с целью под прицелом: камера сама доворачивает на цель</summary>
        StateAimTarget = CameraStateCharacter.AUTO_AIM_MODE,
        /// <summary>Прицеливание без цели: поворот камеры вручную</summary>
        StateAim = CameraStateCharacter.MANUAL_AIM_MODE,
        /// <summary>Снайперский прицел</summary>
        StateSniperAim = CameraStateCharacter.SNIPER_MODE
    }
}
