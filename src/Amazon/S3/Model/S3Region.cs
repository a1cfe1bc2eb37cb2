/*
 * Region choices; US is member zero and so the default value.
 */
namespace Amazon.S3.Model
{
	public enum S3Region
	{
		US,
		EU,
		SFO,
		USW2,
		APS1,
		APN1,
		SAE1
	}
}
