/*
 * Minimal producer-consumer collection whose add and take report success as a bool.
 */
namespace Quadarix.Mobile.Core
{
	public interface IPclProducerConsumerCollection<T>
	{
		bool TryAdd (T item);

		bool TryTake (out T item);
	}
}
