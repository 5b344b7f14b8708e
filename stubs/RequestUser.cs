// Stand-in for GALREVAN.Framework's user of a request; the module calls none of its members.
namespace GALREVAN.Framework.Business
{
    public class RequestUser
    {
    }
}
