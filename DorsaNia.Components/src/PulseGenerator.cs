/*
 * Raises events at intervals set by a pluggable calculator. Initialize builds the calculator from
 * the 'type' setting and passes it the settings and logger. Run resets it once, then loops: it
 * raises a PulseEvent carrying the type name and the 'data' setting, and waits for the delay that
 * NextDelay returns.
 */
namespace DorsaNia.Components
{
using DorsaNia.API;
using System;

public class PulseGenerator : BaseGenerator
{
	#region Private fields
	private string calculatorType;
	private string data;
	private IPulseCalculator calculator;
	#endregion

    #region Public methods
    public override void Initialize(GeneratorContext ctx)
    {
		base.Initialize(ctx);
		data = context.Initialization.GetAttribute("data");
		this.calculatorType = context.Initialization.GetAttribute("type");
		if(this.calculatorType == null)
		{
			throw new System.ArgumentNullException("type", "setting 'type' is mandatory for PulseGenerator "+context.Name);
		}
		try
		{
			// The type name is resolved case-insensitively. Any failure, including a type that
			// does not implement IPulseCalculator, becomes an ArgumentOutOfRangeException.
			Type type = Type.GetType(this.calculatorType, true, true);
			calculator = (IPulseCalculator)Activator.CreateInstance(type);
		}
		catch(Exception ex)
		{
			throw new System.ArgumentOutOfRangeException("setting 'type' value '"+calculatorType+"' is incorrect for PulseGenerator "+context.Name, ex);
		}
		calculator.Initialize(context.Initialization, context.Logger);
		context.Logger.Write(LoggerLevel.Information, "PulseGenerator "+context.Name+ " initialized");
	}
	public override void Run()
	{
		context.Logger.Write(LoggerLevel.Information, "PulseGenerator "+context.Name+ " started");
		calculator.Reset();
		while (!MustStop)
		{
			PulseEvent pulseInfos = null;
			context.Logger.Write(LoggerLevel.Information, "PulseGenerator "+context.Name+ " launch an event");
			pulseInfos = (PulseEvent)context.GetNewGeneratorEvent(typeof(PulseEvent),new object[]{ calculatorType, data });

			//generate the event and run EventReceivers
			OnNewEvent(pulseInfos);

			//waiting for next event
			try
			{
				// A true result from WaitStop ends the loop. An exception from NextDelay or
				// WaitStop is logged, and the loop goes on to the next event unless MustStop is
				// set.
				if(WaitStop(calculator.NextDelay()))
					break;
			}
			catch(Exception ex)
			{
				context.Logger.Write(LoggerLevel.Error, "PulseGenerator "+context.Name+ " error while waiting", ex);
			}
		}
		context.Logger.Write(LoggerLevel.Information, "PulseGenerator "+context.Name+ " stopped");
	}
	public override void Stop()
	{
		base.Stop();
		context.Logger.Write(LoggerLevel.Information, "PulseGenerator "+context.Name+ " stop registered");
	}
	#endregion
}
}
