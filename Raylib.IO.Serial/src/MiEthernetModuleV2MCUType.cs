namespace Raylib.IO.Serial
{
	/// <summary>
	/// STM 穿透以太模块型号
	/// </summary>
	public enum MiEthernetModuleV2MCUType
    {
        /// <summary>
        /// Default value, also used when the reported MCU family matches neither listed type.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// STM32F405
        /// </summary>
        STM = 1,

        /// <summary>
        /// GD32F470
        /// </summary>
        GD = 2,
    }
}
