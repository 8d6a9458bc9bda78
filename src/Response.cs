using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The pending end of something under way (a move, a turn, a coroutine): IsDone turns true when it
/// and every response it waits on (Childs) are done.
/// </summary>
public class Response
{
    private bool _isDone;

    public Response()
    {
        Childs = new List<Response>();
    }

    public List<Response> Childs { get; private set; }

    public bool IsDone
    {
        get { return _isDone && Childs.All(x => x.IsDone); }
        set { _isDone = value; }
    }
}
