/*
 * How a weapon's hit spreads (SplashInfo.type): NONE strikes the target alone, SPLASH also the
 * units within SplashInfo.range of the target, PENETRATION every unit in a line from the wielder
 * as far as the weapon reaches.
 */
public enum SplashType
{
    NONE,
    SPLASH,
    PENETRATION
}
