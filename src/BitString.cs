/// <summary>
/// Plain pair of public integers, len and val, with no behaviour.
/// </summary>
class BitString
{
		public int len;
		public int val;
}
