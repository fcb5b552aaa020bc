/*
 * Declares the LoginRegisters class, which has no members.
 */
namespace script.loginRegister
{
    public class LoginRegisters
    {
    }
}
