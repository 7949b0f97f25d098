/*
 * Lists two queue read modes, Peek and Receive, numbered from zero.
 */
namespace DorsaNia.Components
{
	using DorsaNia.API;
	using System.Messaging;

	public enum MSMQGeneratorAction
	{
		Peek = 0
		,Receive
	}
}
