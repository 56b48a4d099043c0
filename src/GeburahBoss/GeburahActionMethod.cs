/*
 * Parameterless handler the core runs on animator damage, attack-end or gauge-fill events.
 */
namespace GeburahBoss
{
    public delegate void GeburahActionMethod();
}
