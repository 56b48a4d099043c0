/*
 * Holds a single name string for the credits data.
 */
namespace Credit {
    public class CreditElement
    {
        public string name;
    }
}
