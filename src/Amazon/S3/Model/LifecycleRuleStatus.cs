/*
 * Marks a lifecycle rule Enabled or Disabled; Enabled is member zero, the default.
 */
namespace Amazon.S3.Model
{
	public enum LifecycleRuleStatus
	{
		Enabled,
		Disabled
	}
}
