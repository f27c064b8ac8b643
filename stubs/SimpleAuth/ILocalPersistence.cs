// Stands for SimpleAuth (sign-in library): only its local token persistence interface is named.
namespace SimpleAuth.Abstractions
{
    public interface ILocalPersistence
    {
    }
}
