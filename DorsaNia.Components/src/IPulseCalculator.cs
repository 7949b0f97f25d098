namespace DorsaNia.Components
{
using DorsaNia.API;

/// <summary>
/// Description résumée de IPulseCalculator.
/// </summary>
public interface IPulseCalculator
{
	/// <summary>
	/// Initialize the calculator with default data
	/// </summary>
	/// <param name="initialization">initializztion elements</param>
	void Initialize(IInitialization initialization, ILogger logger);
	/// <summary>
	/// Next pulse has been reached, Reset of the counters and flags
	/// </summary>
	void Reset();
	/// <summary>
	/// Return the duration (millisecond) between now and the next pulse
	/// </summary>
	int NextDelay();
}
}
