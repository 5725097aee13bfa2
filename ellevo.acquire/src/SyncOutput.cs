/*
 * Wraps one sync output list, exposing its frequency and low-part percentage as float properties,
 * with description returning the list's own name.
 */
namespace ellevo.acquire
{
	public sealed class SyncOutput : ComponentList
	{
		public readonly PropertyF frequency_Hz;
		public readonly PropertyF lowPart_pc;

		public string description
		{
			get
			{
				return name;
			}
		}

		internal SyncOutput(int hList) : base(hList)
		{
			frequency_Hz = new PropertyF(hList, "Frequency_Hz");
			lowPart_pc = new PropertyF(hList, "LowPart_pc");
		}
	}
}
