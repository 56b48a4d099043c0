/*
 * The four kinds of damage and defence, as the game shows them: R (red, the body), W (white, the
 * mind), B (black, both) and P (pale, a share of the whole). N is no kind.
 */
public enum RwbpType
{
    N,
    R,
    W,
    B,
    P
}
