/// <summary>
/// Underlying values follow declaration order: OFF 0, SOLID 1, BLINK 2.
/// </summary>
public enum LightMode {
    //light is off.
    OFF,
    //light is on all the time.
    SOLID,
    //Light blinks on and off.
    BLINK,
}
