/*
 * Maps server error-code strings to Setting bit flags that tell callers which follow-up handling
 * applies to that code. The lookup table is built on first access and then shared; an unlisted
 * code gets a new instance with None, and a null code becomes an empty one.
 */
using System.Collections.Generic;

public class ErrorCode
{
	private static Dictionary<string, ErrorCode> _ErrorCodeDic = null;
	
	private ErrorCode(string code, Setting bitFlag = Setting.None)
	{
		Code = code;
		BitFlag = bitFlag;
	}
	
	private static Dictionary<string, ErrorCode> ErrorCodeDic {
		get {
			// Built once and reused; an unlisted code gets a fresh instance on every call rather
			// than being added here.
			if(null == _ErrorCodeDic){
				Dictionary<string, ErrorCode> dic = new Dictionary<string, ErrorCode>();
				dic.Add("E-BR19", new ErrorCode ("E-BR19", Setting.GuildRaidRefresh));
				dic.Add("E-GU06", new ErrorCode ("E-GU06", Setting.GuildRaidRefresh));
				dic.Add("E-WD13", new ErrorCode ("E-WD13", Setting.RequestLifeInfo));
				dic.Add("E-WD70", new ErrorCode ("E-WD70", Setting.GuildRaidRefresh));
				dic.Add("E-WD75", new ErrorCode ("E-WD75", Setting.GuildRaidRefresh));
				dic.Add("E-GWX01", new ErrorCode ("E-GWX01", Setting.GoToWorldMap));
				_ErrorCodeDic = dic;
			}
			return _ErrorCodeDic;
		}
	}
	
	public string Code { get; private set; }
	public Setting BitFlag { get; private set; }
	
	public static ErrorCode GetErrorCode(string code)
	{
		if(null == code){
			return new ErrorCode (string.Empty);
		}
		if(true == ErrorCodeDic.ContainsKey(code)){
			return ErrorCodeDic[code];
		}
		return new ErrorCode (code);
	}
	
	public static bool CheckSetting(string code, Setting setting)
	{
		return GetErrorCode(code).CheckSetting(setting);
	}
	public bool CheckSetting(Setting setting)
	{
		// True when any requested bit is set: E-WD13 has RequestLifeInfo, so checking
		// RequestLifeInfo | GoToWorldMap is true while GuildRaidRefresh alone is false; None
		// always gives false.
		return (BitFlag & setting) > 0;
	}
	
	public override string ToString()
	{
		return Code;
	}
	
	public enum Setting
	{
		None = 0,
		RequestLifeInfo	= 1 << 0,	// スタミナの情報のリクエストをするかどうか
		GuildRaidRefresh = 1 << 1,	// ギルドレイド関係の表示調整をするかどうか
		GoToWorldMap = 1 << 2,	// ワールドマップに戻る
	}
}
