/*
 * Exposes a single read-only parameters object of unspecified type.
 */
namespace Malt
{
	public interface IParameterMapper
	{
		object parameters
		{
			get;
		}
	}
}
