/*
 * Event arguments carrying one value of type T, set at construction.
 */
namespace Welvirel.Base.Util
{
	public class EventArgs<T> : System.EventArgs
	{
		public T Data { get; private set; }

		public EventArgs(T data)
		{
			Data = data;
		}
	}
}
