using System;
using System.Collections.Generic;

/// <summary>
/// アセット自動生成ルール
/// </summary>
public interface IAutoBuildProfile
{
	/// <summary>
	/// 表示用ディレクトリ名
	/// </summary>
	string DisplayName { get; }

	/// <summary>
	/// 読み込み元ディレクトリパス
	/// </summary>
	string ReadPath { get; }

	/// <summary>
	/// 出力先ディレクトリ、ファイルパス
	/// </summary>
	string OutputPath { get; }

	/// <summary>
	/// OutputPathは、ディレクトリで指定して、出力ファイル名を別に指定します
	/// </summary>
	string OutputName { get; }

	/// <summary>
	/// 読み込み対象ファイルを限定する
	/// </summary>
	string FilterString { get; }

	/// <summary>
	/// 非圧縮にするか？
	/// </summary>
	bool IsUncompressed { get; }

	/// <summary>
	/// 出力時の分割数
	/// </summary>
	int Split { get; }

	/// <summary>
	/// (FilterStringで指定したもの以外の)拡張子をファイル名から取り除く
	/// </summary>
	bool IsRemoveExtension { get; }

	/// <summary>
	/// 圧縮して出力する
	/// </summary>
	bool UseZip { get; }

	/// <summary>
	/// 圧縮の時、分割する場合の数
	/// </summary>
	int ZipSplit { get; }

	/// <summary>
	/// 末尾に番号付与
	/// </summary>
	bool UseBatchNumbers { get; }

	/// <summary>
	/// 出力時のファイル名をパスに含む(スラッシュをアンダースコアに置き換えたファイル名)
	/// </summary>
	bool UseFileNameInPath { get; }
	
	/// <summary>
	/// フォルダ名ではなく、ファイル名ごとに分割する
	/// </summary>
	bool SplitByFileName { get; }
	
	/// <summary>
	/// 出力時のファイル名を正規表現でフィルタする
	/// </summary>
	string OutputRegexFileName { get; }

	/// <summary>
	/// zip生成時にファイル名でさらにディレクトリを掘る
	/// </summary>
	bool ZipUseFileName { get; }

	/// <summary>
	/// ファイルネームを指定したものにする
	/// </summary>
	bool OverrideFileName { get; }

	/// <summary>
	/// 個別の挙動を設定したファイルリスト (File_Xxx のほうが優先)
	/// </summary>
	string[] FileList { get; }

	/// <summary>
	/// FileListでどちらのオプションにするかの配列　基本的にfalse
	/// </summary>
	bool[] FileList_IsUncompressed { get; }

	/// <summary>
	/// FileListでどちらのオプションにするかの配列　基本的にfalse
	/// </summary>
	bool[] FileList_IsRemoveExtension { get; }

	/// <summary>
	/// FileListでどちらのオプションにするかの配列　基本的にfalse
	/// </summary>
	bool[] FileList_IsCopyOnly { get; }
	
	/// <summary>
	/// ビルド前に処理を行う. 並列処理できないので気をつけて使う
	/// </summary>
	Action PreProcess { get; }
	
	/// <summary>
	/// 解像度による分割出力をするか
	/// </summary>
	bool UseResolution { get; }
	
	/// <summary>
	/// 正規表現フィルタのリスト
	/// </summary>
	List<string> FilterRegexString { get; }
}
