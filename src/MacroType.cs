/*
 * Int-backed enum of macro kinds; NONE is zero, so a default MacroType value holds no macro.
 */
namespace Sputnik
{
	public enum MacroType
	{
		NONE,
		DATETIMENOW,
		REGEX_GROUP_COUNT,
		ARGS,
		YEAR,
		WDAY,
		YDAY,
		MON,
		MDAY,
		HOUR,
		MIN,
		SEC,
		MSEC,
		TICKS,
		TIME,
		DOMAIN,
		DESKTOPWIDTH,
		DESKTOPHEIGHT,
		COMMONFILESDIR,
		TEMPDIR,
		WINDIR,
		CURDIR,
		EXEDIR,
		EXENAME,
		MACHINENAME,
		SYSDIR,
		TICKCOUNT,
		USER,
		NL,
		GUIPROPERTY,
		MAX,
		COMPILED,
		GUI,
		CONSOLEVISIBLE,
	}
}
