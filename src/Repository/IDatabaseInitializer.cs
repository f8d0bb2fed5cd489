/*
 * Declares a single asynchronous operation that inserts default database entries.
 */
using System.Threading.Tasks;

namespace Galvelin.Server.Repository
{
    public interface IDatabaseInitializer
    {
        Task InsertDefaultEntries();
    }
}
