using System;

namespace BellaFen.ImageProcessing.Exif
{
    [Serializable]
    public class JpegInfo
    {
        /// <summary>
        /// ファイル名
        /// </summary>
        public string FileName;
        /// <summary>
        /// ファイルサイズ
        /// </summary>
        public int FileSize;
        /// <summary>
        /// JPEGのフォーマットかどうかを判別する。
        /// Exifにかぎらず、JPEGであれば画像ファイルを認識します。
        /// </summary>
        public bool IsValid;
        /// <summary>
        /// 画像の幅
        /// </summary>
        public int Width;
        /// <summary>
        /// 画像の高さ
        /// </summary>
        public int Height;
        /// <summary>
        /// カラー画像かどうかを判別する
        /// </summary>
        public bool IsColor;
        /// <summary>
        /// 画像の方向
        /// </summary>
        public ExifOrientation Orientation;
        /// <summary>
        /// Ｘ方向解像度
        /// </summary>
        public double XResolution;
        /// <summary>
        /// Ｙ方向解像度
        /// </summary>
        public double YResolution;
        /// <summary>
        /// 解像度の単位
        /// </summary>
        public ExifUnit ResolutionUnit;
        /// <summary>
        /// 焦点距離
        /// </summary>
        public double FocalLength;
        /// <summary>
        /// 撮影日時
        /// </summary>
        public string DateTime;
        /// <summary>
        /// 画像の説明
        /// </summary>
        public string Description;
        /// <summary>
        /// 機器メーカ
        /// </summary>
        public string Make;
        /// <summary>
        /// 機器モデル
        /// </summary>
        public string Model;
        /// <summary>
        /// ソフトウエア
        /// </summary>
        public string Software;
        /// <summary>
        /// 著作者
        /// </summary>
        public string Artist;
        /// <summary>
        /// Copyright holder
        /// </summary>
        public string Copyright;
        /// <summary>
        /// ユーザーコメント
        /// </summary>
        public string UserComment;
        /// <summary>
        /// 露光時間（秒）
        /// </summary>
        public double ExposureTime;
        /// <summary>
        /// Ｆ値
        /// </summary>
        public double FNumber;
        /// <summary>
        /// フラッシュ
        /// </summary>
        public ExifFlash Flash;
        /// <summary>
        /// サムネイルデータの先頭へのポインタ
        /// </summary>
        public int ThumbnailOffset;
        /// <summary>
        /// サムネイルデータサイズ
        /// </summary>
        public int ThumbnailSize;
        /// <summary>
        /// サムネイルデータ
        /// </summary>
        public byte[] ThumbnailData;
        /// <summary>
        /// GPS情報フィールドのId
        /// </summary>
        public string GpsVersionId;
        /// <summary>
        /// 緯度が北緯か南緯かを示す
        /// </summary>
        public ExifGpsLatitudeRef GpsLatitudeRef;
        /// <summary>
        /// 緯度 N/S01, N/S02, N/S03
        /// </summary>
        public double[] GpsLatitude = new double[3];
        /// <summary>
        /// 経度が東経か西経か
        /// </summary>
        public ExifGpsLongitudeRef GpsLongitudeRef;
        /// <summary>
        /// 経度 E/W01, E/W02, E/W03
        /// </summary>
        public double[] GpsLongitude = new double[3];
        /// <summary>
        /// 海面から高度か海面下から高度かを示す
        /// </summary>
        public string GpsAltitudeRef;
        /// <summary>
        /// 海面からｍ単位で指定した高度
        /// </summary>
        public string GpsAltitude;
        /// <summary>
        /// 時（UTC）
        /// </summary>
        public string GpsTimeStamp;
        /// <summary>
        /// GPSの測位に使った衛星。DGPS処理の詳細
        /// </summary>
        public string GpsSatellites;
        /// <summary>
        /// GPS受信機の状態
        /// </summary>
        public string GpsStatus;
        /// <summary>
        /// GPSの測位のモード
        /// </summary>
        public string GpsMeasureMode;
        /// <summary>
        /// 処理ソフトウェア
        /// </summary>
        public string ProcessingSoftware;
        /// <summary>
        /// 速度の単位
        /// </summary>
        public string GpsSpeedRef;
        /// <summary>
        /// 速度
        /// </summary>
        public string GpsSpeed;
        /// <summary>
        /// 進行方向の基準
        /// </summary>
        public string GpsTrackRef;
        /// <summary>
        /// 進行方向
        /// </summary>
        public string GpsTrack;
        /// <summary>
        /// 撮影方向の基準
        /// </summary>
        public string GpsImgDirectionRef;
        /// <summary>
        /// 撮影方向
        /// </summary>
        public string GpsImgDirection;
        /// <summary>
        /// 測位に用いた地図データ
        /// </summary>
        public string GpsMapDatum;
        /// <summary>
        /// 目的地の緯度が北緯か南緯か
        /// </summary>
        public string GpsDestLatitudeRef;
        /// <summary>
        /// 目的地の緯度
        /// </summary>
        public string GpsDestLatitude;
        /// <summary>
        /// 目的地の経度が東経か西経か
        /// </summary>
        public string GpsDestLongitudeRef;
        /// <summary>
        /// 目的地の経度
        /// </summary>
        public string GpsDestLongitude;
        /// <summary>
        /// 目的地の方角の基準
        /// </summary>
        public string GpsDestBearingRef;
        /// <summary>
        /// 目的地の方角
        /// </summary>
        public string GpsDestBearing;
        /// <summary>
        /// 目的地までの距離の単位
        /// </summary>
        public string GpsDestDistanceRef;
        /// <summary>
        /// 目的地までの距離
        /// </summary>
        public string GpsDestDistance;
        /// <summary>
        /// GPS情報の取得に使用した手法
        /// </summary>
        public string GpsProcessingMethod;
        /// <summary>
        /// GPSの位置情報の取得に利用する地域の名前
        /// </summary>
        public string GpsAreaInformation;
        /// <summary>
        /// GPSが受信した日付
        /// </summary>
        public string GpsDateStamp;
        /// <summary>
        /// DGPSにより補正されているかどうか
        /// </summary>
        public string GpsDifferential;
        /// <summary>
        /// unknown
        /// </summary>
        public string NewSubFileType;
        /// <summary>
        /// unknown
        /// </summary>
        public string SubFileType;
        /// <summary>
        /// サンプル毎のビット数
        /// </summary>
        public int BitsPerSample;
        /// <summary>
        /// 圧縮形式
        /// </summary>
        public int Compression;
        /// <summary>
        /// ピクセル単位の色解釈
        /// </summary>
        public int PhotometricInterpretation;
        /// <summary>
        /// Thresholding
        /// </summary>
        public string Thresholding;
        /// <summary>
        /// ２値画像の白い部分がピクセル単位で占める幅
        /// </summary>
        public string CellWidth;
        /// <summary>
        /// ２値画像の白い部分が垂直方向に占めるピクセル数
        /// </summary>
        public string CellLength;
        /// <summary>
        /// ビットの順序
        /// </summary>
        public string FillOrder;
        /// <summary>
        /// 画像の識別名
        /// </summary>
        public string DocumentName;
        /// <summary>
        /// 画像のデータ領域へのポインタ
        /// </summary>
        public string StripOffsets;
        /// <summary>
        /// ピクセル毎のコンポーネント（要素）の数
        /// </summary>
        public int SamplesPerPixel;
        /// <summary>
        /// ストリップ単位のライン数
        /// </summary>
        public string RowsPerStrip;
        /// <summary>
        /// ストリップ単位のバイト数
        /// </summary>
        public string StripByteCounts;
        /// <summary>
        /// 色情報を画像に格納する方法
        /// </summary>
        public int PlanarConfiguration;
        /// <summary>
        /// ピクセルの階調度を表現する際の精度を示す(512の場合、小数第３位まで階調度を記録）
        /// </summary>
        public string GrayResponseUnit;
        /// <summary>
        /// 階調度を読み取るカーブ
        /// </summary>
        public string GrayResponseCurve;
        /// <summary>
        /// グループ３　ファックスを圧縮する際に用いるオプション
        /// </summary>
        public string T4Options;
        /// <summary>
        /// グループ４　ファックスを圧縮する際に用いるオプション
        /// </summary>
        public string T6Options;
        /// <summary>
        /// ページ番号
        /// </summary>
        public string PageNumber;
        /// <summary>
        /// RGB各コンポーネントの階調度を読み取るカーブを記録したテーブル
        /// </summary>
        public string TransferFunction;
        /// <summary>
        /// 画像生成に使用したコンピュータ
        /// </summary>
        public string HostComputer;
        /// <summary>
        /// 差分演算の実行方法
        /// </summary>
        public string Predictor;
        /// <summary>
        /// 白色点の色度座標
        /// </summary>
        public string WhitePoint;
        /// <summary>
        /// 三原色の色度座標
        /// </summary>
        public string PrimaryChromaticities;
        /// <summary>
        /// 原色パレット
        /// </summary>
        public string ColorMap;
        /// <summary>
        /// ２値または指定した原色に関する写真測光解釈の推奨設定
        /// </summary>
        public string HalftoneHints;
        /// <summary>
        /// 平均正方形格子状画像の幅
        /// </summary>
        public string TileWidth;
        /// <summary>
        /// 平均正方形格子状画像の長さ
        /// </summary>
        public string TileLength;
        /// <summary>
        /// 平均正方形格子状画像の各タイル先頭へのポインタを示す
        /// </summary>
        public string TileOffsets;
        /// <summary>
        /// 平均正方形格子状画像の各タイルのバイト単位の大きさ
        /// </summary>
        public string TileByteCounts;
        /// <summary>
        /// サブIFDへのポインタ
        /// </summary>
        public string SubIfDs;
        /// <summary>
        /// インク集合さ
        /// </summary>
        public string InkSet;
        /// <summary>
        /// インク名
        /// </summary>
        public string InkNames;
        /// <summary>
        /// インク数
        /// </summary>
        public string NumberOfInks;
        /// <summary>
        /// コンポーネント値0と255を表現するために使用するインク量
        /// </summary>
        public string DotRange;
        /// <summary>
        /// 分版向けのプリンターの名前
        /// </summary>
        public string TargetPrinter;
        /// <summary>
        /// アルファ値の単位
        /// </summary>
        public string ExtraSamples;
        /// <summary>
        /// 各コンポーネントに関するデータ値のフォーマット
        /// </summary>
        public string SampleFormat;
        /// <summary>
        /// コンポーネント値の最小値
        /// </summary>
        public string SMinSampleValue;
        /// <summary>
        /// コンポーネント値の最大値
        /// </summary>
        public string SMaxSampleValue;
        /// <summary>
        /// ブラック値0、ホワイト値255
        /// </summary>
        public string TransferRange;
        /// <summary>
        /// トリミングを行うパス
        /// </summary>
        public string ClipPath;
        /// <summary>
        /// 印刷物におけるトリミングパスのＸ座標
        /// </summary>
        public string XClipPathUnits;
        /// <summary>
        /// 印刷物におけるトリミングパスのＹ座標
        /// </summary>
        public string YClipPathUnits;
        /// <summary>
        /// インデックス化
        /// </summary>
        public string Indexed;
        /// <summary>
        /// Quantization/Huffmanテーブル
        /// </summary>
        public string JpegTables;
        /// <summary>
        /// OPIプロキシ情報
        /// </summary>
        public string OpiProxy;
        /// <summary>
        /// JPEGプロセスの指定
        /// </summary>
        public string JpegProc;
        /// <summary>
        /// リスタートまでの間隔
        /// </summary>
        public string JpegRestartInterval;
        /// <summary>
        /// 未知
        /// </summary>
        public string JpegLosslessPredictors;
        /// <summary>
        /// 未知
        /// </summary>
        public string JpegPointTransforms;
        /// <summary>
        /// Ｑテーブルの格納場所
        /// </summary>
        public string JpeGqTables;
        /// <summary>
        /// ＤＣハフマンテーブルの格納場所
        /// </summary>
        public string JpegDcTables;
        /// <summary>
        /// ＡＣハフマンテーブルの格納場所
        /// </summary>
        public string JpegAcTables;
        /// <summary>
        /// 未知
        /// </summary>
        public string YCbCrCoefficients;
        /// <summary>
        /// ＹＣｂＣｒ画像のサンプリング(CbCr)(2,2)の場合4:2:0、(2,1)の場合4:2:2
        /// </summary>
        public string YCbCrSubSampling;
        /// <summary>
        /// 色情報の位置記録方法
        /// </summary>
        public int YCbCrPositioning;
        /// <summary>
        /// 黒色点と白色点の参照値
        /// </summary>
        public double ReferenceBlackWhite;
        /// <summary>
        /// XML形式の拡張メタデータ
        /// </summary>
        public string XmlPacket;
        /// <summary>
        /// 関連画像ファイルのフォーマット
        /// </summary>
        public string RelatedImageFileFormat;
        /// <summary>
        /// 関連画像の幅
        /// </summary>
        public string RelatedImageWidth;
        /// <summary>
        /// 関連画像の高さ
        /// </summary>
        public string RelatedImageLength;
        /// <summary>
        /// 関連画像に対する評価
        /// </summary>
        public string Rating;
        /// <summary>
        /// 未知
        /// </summary>
        public string RatingPercent;
        /// <summary>
        /// 画像ＩＤ
        /// </summary>
        public string ImageId;
        /// <summary>
        /// ＣＦＡパターンの繰り返し単位のサイズ
        /// </summary>
        public string CfaRepeatPatternDim;
        /// <summary>
        /// ＣＦＡのカラーフィルタアレイパターン
        /// </summary>
        public string CfaPattern;
        /// <summary>
        /// カメラのバッテリー残量
        /// </summary>
        public string BatteryLevel;
        /// <summary>
        /// IPTCメタデータへのオフセット
        /// </summary>
        public string IptcNaa;
        /// <summary>
        /// 追加画像ファイルのメタ情報へのオフセット
        /// </summary>
        public string ImageResources;
        /// <summary>
        /// Exifタグ
        /// </summary>
        public string ExifTag;
        /// <summary>
        /// ＩＣＣプロファイルへのオフセット
        /// </summary>
        public string InterColorProfile;
        /// <summary>
        /// 露光プログラム
        /// </summary>
        public int ExposureProgram;
        /// <summary>
        /// スペクトル感度
        /// </summary>
        public string SpectralSensitivity;
        /// <summary>
        /// Gps info
        /// </summary>
        public string GpsTag;
        /// <summary>
        /// 撮影時の感度
        /// </summary>
        public int IsoSpeedRatings;
        /// <summary>
        /// 光電資質
        /// </summary>
        public string Oecf;
        /// <summary>
        /// インターレースの有無
        /// </summary>
        public string Interlace;
        /// <summary>
        /// タイムゾーン
        /// </summary>
        public string TimeZoneOffset;
        /// <summary>
        /// セルフタイマーモード
        /// </summary>
        public string SelfTimerMode;
        /// <summary>
        /// ＩＳＯ感度の種類
        /// </summary>
        public string SensitivityType;
        /// <summary>
        /// 標準出力におけるＩＳＯ感度
        /// </summary>
        public string StandardOutputSensitivity;
        /// <summary>
        /// 推奨されている露光時間の近似値
        /// </summary>
        public string RecommendedExposureIndex;
        /// <summary>
        /// 撮影時のＩＳＯ感度（ISO Speed Ratings　とは異なる値を記録可能）
        /// </summary>
        public string IsoSpeed;
        /// <summary>
        /// ＩＳＯ感度に関する緯度（yyy）
        /// </summary>
        public string IsoSpeedLatitudeYyy;
        /// <summary>
        /// ＩＳＯ感度に関する緯度（zzz）
        /// </summary>
        public string IsoSpeedLatitudeZzz;
        /// <summary>
        /// Exif バージョン
        /// </summary>
        public string ExifVersion;
        /// <summary>
        /// 撮影日時
        /// </summary>
        public string DateTimeOriginal;
        /// <summary>
        /// DateTime when image was digitized and stored.
        /// </summary>
        public string DateTimeDigitized;
        /// <summary>
        /// 機器ごとに固有のコンポーネント構成
        /// </summary>
        public string ComponentsConfiguration;
        /// <summary>
        /// 平均データ量
        /// </summary>
        public double CompressedBitsPerPixel;
        /// <summary>
        /// Shutter speed.
        /// </summary>
        public double ShutterSpeedValue;
        /// <summary>
        /// レンズの絞り値
        /// </summary>
        public double ApertureValue;
        /// <summary>
        /// 被写体輝度値
        /// </summary>
        public double BrightnessValue;
        /// <summary>
        /// 撮像面輝度補正値
        /// </summary>
        public double ExposureBiasValue;
        /// <summary>
        /// Ｆ値の最小値
        /// </summary>
        public double MaxApertureValue;
        /// <summary>
        /// 被写体距離
        /// </summary>
        public double SubjectDistance;
        /// <summary>
        /// 測光方式
        /// </summary>
        public int MeteringMode;
        /// <summary>
        /// 光源
        /// </summary>
        public int LightSource;

        /// <summary>
        /// ストロボ閃光のエネルギー
        /// </summary>
        public string FlashEnergy;
        /// <summary>
        /// 撮像素子の周波数応答性
        /// </summary>
        public string SpatialFrequencyResponse;
        /// <summary>
        /// カメラの雑音
        /// </summary>
        public string Noise;
        /// <summary>
        /// ＣＣＤの実効解像度（焦点面）
        /// </summary>
        public string FocalPlaneXResolution;
        /// <summary>
        /// ＣＣＤの実効解像度（焦点面）
        /// </summary>
        public string FocalPlaneYResolution;
        /// <summary>
        /// ＣＣＤの実効解像度の単位
        /// </summary>
        public string FocalPlaneResolutionUnit;
        /// <summary>
        /// 画像シリアル番号。カメラで撮影した写真の連番
        /// </summary>
        public string ImageNumber;
        /// <summary>
        /// 機密情報度
        /// </summary>
        public string SecurityClassification;
        /// <summary>
        /// 画像の履歴
        /// </summary>
        public string ImageHistory;
        /// <summary>
        /// 被写体の位置
        /// </summary>
        public int SubjectLocation;
        /// <summary>
        /// センサーのISO感度
        /// </summary>
        public string ExposureIndex;
        /// <summary>
        /// TIFF/EPそのものを識別するID
        /// </summary>
        public string TiffEpStandardId;
        /// <summary>
        /// 撮像方式
        /// </summary>
        public string SensingMethod;
        /// <summary>
        /// メーカー注記
        /// </summary>
        public string MakerNote;
        /// <summary>
        /// 日付情報を記録するフィールド DateTimeのミリ秒表記追加　小数点以下の単位
        /// </summary>
        public string SubSecTime;
        /// <summary>
        /// Subseconds time when original image was stored.
        /// </summary>
        public string SubSecTimeOriginal;
        /// <summary>
        /// Subseconds time when image was digitized.
        /// </summary>
        public string SubSecTimeDigitized;
        /// <summary>
        /// ユーザー登録画像名（Unicode）
        /// </summary>
        public string XpTitle;
        /// <summary>
        /// ユーザー自由記入テキスト（Unicode）
        /// </summary>
        public string XpComment;
        /// <summary>
        /// 画像摘要作成者名（Unicode）
        /// </summary>
        public string XpAuthor;
        /// <summary>
        /// キーワード 任意のテキスト（Unicode）
        /// </summary>
        public string XpKeywords;
        /// <summary>
        /// 主題（Unicode）
        /// </summary>
        public string XpSubject;
        /// <summary>
        /// FlashPixフォーマットのバージョン
        /// </summary>
        public string FlashPixVersion;
        /// <summary>
        /// 色空間情報
        /// </summary>
        public int ColorSpace;
        /// <summary>
        /// 画像の幅
        /// </summary>
        public int PixelXDimension;
        /// <summary>
        /// 画像の高さ
        /// </summary>
        public int PixelYDimension;
        /// <summary>
        /// 音声ファイル名
        /// </summary>
        public string RelatedSoundFile;
        /// <summary>
        /// 相互運用性の定義
        /// </summary>
        public int InteroperabilityTag;
        /// <summary>
        /// 画像入力機器の種類
        /// </summary>
        public string FileSource;
        /// <summary>
        /// シーンの撮影方式
        /// </summary>
        public string SceneType;
        /// <summary>
        /// 信号処理
        /// </summary>
        public int CustomRendered;
        /// <summary>
        /// 露光制御
        /// </summary>
        public int ExposureMode;
        /// <summary>
        /// ホワイトバランス
        /// </summary>
        public int WhiteBalance;
        /// <summary>
        /// デジタルズーム倍率
        /// </summary>
        public double DigitalZoomRatio;
        /// <summary>
        /// 35mm 焦点レンズ距離
        /// </summary>
        public int FocalLengthIn35MmFilm;
        /// <summary>
        /// シーン種類
        /// </summary>
        public int SceneCaptureType;
        /// <summary>
        /// 画像の明暗をどちらの方向へどの程度調整するか
        /// </summary>
        public int GainControl;
        /// <summary>
        /// 画像のコントラスト
        /// </summary>
        public int Contrast;
        /// <summary>
        /// 画像の色彩の強さをどれだけ後処理によって変更したか
        /// </summary>
        public int Saturation;
        /// <summary>
        /// 被写体の空間的な鮮鋭度
        /// </summary>
        public int Sharpness;
        /// <summary>
        /// 被写体のデバイス設定
        /// </summary>
        public string DeviceSettingDescription;
        /// <summary>
        /// 被写体の距離範囲
        /// </summary>
        public int SubjectDistanceRange;
        /// <summary>
        /// 画像の一意識別名
        /// </summary>
        public string ImageUniqueId;
        /// <summary>
        /// カメラの所有者名
        /// </summary>
        public string CameraOwnerName;
        /// <summary>
        /// カメラ筐体のシリアルナンバー
        /// </summary>
        public string BodySerialNumber;
        /// <summary>
        /// Holds a single double and defaults to 0 when unset, so one number is all that can be
        /// stored here. Changing the type to an array or string alters the serialized layout, and
        /// data written with the double form no longer reads back into this field.
        /// </summary>
        public double LensSpecification;
        /// <summary>
        /// レンズのメーカー名
        /// </summary>
        public string LensMake;
        /// <summary>
        /// レンズの機種
        /// </summary>
        public string LensModel;
        /// <summary>
        /// レンズのシリアルナンバー
        /// </summary>
        public string LensSerialNumber;
        /// <summary>
        /// Kept as a string like most other tag values. It is null until assigned, and nothing in
        /// this class parses or checks its content.
        /// </summary>
        public string PrintImageMatching;
        /// <summary>
        /// DNGフォーマットのバージョン情報
        /// </summary>
        public string DngVersion;
        /// <summary>
        /// リーダが読み込めるDNGフォーマットの最低バージョン情報
        /// </summary>
        public string DngBackwardVersion;
        /// <summary>
        /// カメラの機種名
        /// </summary>
        public string UniqueCameraModel;
        /// <summary>
        /// 各言語で記述されたカメラ機種
        /// </summary>
        public string LocalizedCameraModel;
        /// <summary>
        /// カラーフィルタアレイのパターンに使用されている色平面数
        /// </summary>
        public string CfaPlaneColor;
        /// <summary>
        /// カラーフィルタアレイのパターンに使用されている色平面数
        /// </summary>
        public string CfaLayout;
        /// <summary>
        /// RawデータからRGB画像データへの変換テーブル
        /// </summary>
        public string LinearizationTable;
        /// <summary>
        /// ブラックマスキング補正をするためのデータ(Rep,Rep)
        /// </summary>
        public string BlackLevelRepeatDim;
        /// <summary>
        /// 効果的な画像を出力する際のRawデータのブラック値
        /// </summary>
        public string BlackLevel;
        /// <summary>
        /// ブラックマスキング補正をするためのデータ
        /// </summary>
        public string BlackLevelDeltaH;
        /// <summary>
        /// ブラックマスキング補正をするためのデータ
        /// </summary>
        public string BlackLevelDeltaV;
        /// <summary>
        /// 効果的な画像を出力する際のRawデータのホワイト値
        /// </summary>
        public string WhiteLevel;

        /// <summary>
        /// デフォルトの出力サイズ復元に使われる係数
        /// </summary>
        public string DefaultScale;

        /// <summary>
        /// 切り出し元の原点オフセット。デフォルトでは左上が原点になる
        /// </summary>
        public string DefaultCropOrigin;

        /// <summary>
        /// 切り出し元の原点からの切り出しサイズ
        /// </summary>
        public string DefaultCropSize;

        /// <summary>
        /// 基底色空間でのRawデータからCIEXYZへの変換行列、内部標準光源
        /// </summary>
        public string ColorMatrix1;
        /// <summary>
        /// 基底色空間でのRawデータからCIEXYZへの変換行列２（外部）
        /// </summary>
        public string ColorMatrix2;
        /// <summary>
        /// 基底色空間でのカメラ個別のスペクトルレスポンスの補正行列
        /// </summary>
        public string CameraCalibration1;
        /// <summary>
        /// 基底色空間でのカメラ個別のスペクトルレスポンスの補正行列
        /// </summary>
        public string CameraCalibration2;
        /// <summary>
        /// 基底色空間ごとの出力色成分削減に用いられる行列
        /// </summary>
        public string ReductionMatrix1;
        /// <summary>
        /// 基底色空間ごとの出力色成分削減に用いられる行列２
        /// </summary>
        public string ReductionMatrix2;
        /// <summary>
        /// カラーバランスの調整
        /// </summary>
        public string AnalogBalance;
        /// <summary>
        /// 撮影した無彩色
        /// </summary>
        public string AsShotNeutral;
        /// <summary>
        /// 撮影した無彩色を補正した色度座標（x,y）
        /// </summary>
        public string AsShotWhiteXy;
        /// <summary>
        /// 露光の補正値（EV単位の露出補正値）
        /// </summary>
        public string BaselineExposure;
        /// <summary>
        /// ISOスピード100の時のノイズ量
        /// </summary>
        public string BaselineNoise;
        /// <summary>
        /// 撮影した時点でのデフォルトのシャープネス
        /// </summary>
        public string BaselineSharpness;
        /// <summary>
        /// 緑色の２つの画素を区別するのに使える情報
        /// </summary>
        public string BayerGreenSplit;
        /// <summary>
        /// ホワイトレベルを行うときの、Rawデータの最大利得値
        /// </summary>
        public string LinearResponseLimit;
        /// <summary>
        /// カメラのシリアルナンバー
        /// </summary>
        public string CameraSerialNumber;
        /// <summary>
        /// レンズの専門的な情報
        /// </summary>
        public string LensInfo;
        /// <summary>
        /// 色ノイズ低減が実行された時に使用された半径
        /// </summary>
        public string ChromaBlurRadius;
        /// <summary>
        /// モアレ低減の強さ
        /// </summary>
        public string AntiAliasStrength;
        /// <summary>
        /// 中、低輝度領域のトーンカーブを最適化するときに使用された係数
        /// </summary>
        public string ShadowScale;
        /// <summary>
        /// DNGファイルを作成したソフトウェア独自の情報
        /// </summary>
        public string DngPrivateData;
        /// <summary>
        /// メーカーのメモ情報に関するデータを解釈してよいかどうかの判断
        /// </summary>
        public string MakerNoteSafety;
        /// <summary>
        /// 基底色空間で出力するたのキャリブレーションに使われる光源
        /// </summary>
        public string CalibrationIlluminant1;
        /// <summary>
        /// 基底色空間で出力するたのキャリブレーションに使われる光源
        /// </summary>
        public string CalibrationIlluminant2;
        /// <summary>
        /// 一般ユーザが選んだ固定のESTAND設定でRAWデータを読み込むことを推奨するかどうか
        /// </summary>
        public string BestQualityScale;
        /// <summary>
        /// それぞれの画像のUUIDと同等なものを識別
        /// </summary>
        public string RawDataUniqueId;
        /// <summary>
        /// DNGファイルの元になったRAWファイルの名前
        /// </summary>
        public string OriginalRawFileName;
        /// <summary>
        /// DNGファイルの元になったRAWファイル（埋め込みデータ）
        /// </summary>
        public string OriginalRawFileData;
        /// <summary>
        /// 画像データの有効領域
        /// </summary>
        public string ActiveArea;
        /// <summary>
        /// 画像データの無効領域
        /// </summary>
        public string MaskedAreas;
        /// <summary>
        /// Rawデータの撮影時のICCプロファイル
        /// </summary>
        public string AsShotIccProfile;
        /// <summary>
        /// ColorimetricReference取得時の移行カラーマトリックス
        /// </summary>
        public string AsShotPreProfileMatrix;
        /// <summary>
        /// ColorMatrix1,ColorMatrix2から取得された内部標準光源を用いて取得したICCプロファイル
        /// </summary>
        public string CurrentIccProfile;
        /// <summary>
        /// ColorimetricReference取得時の移行カラーマトリックス。
        /// </summary>
        public string CurrentPreProfileMatrix;
        /// <summary>
        /// 色再現標準
        /// </summary>
        public string ColorimetricReference;
        /// <summary>
        /// 撮影カメラのキャリブレーションプロフィル
        /// </summary>
        public string CameraCalibrationSignature;
        /// <summary>
        /// 画像作成時に使用したプロフィル
        /// </summary>
        public string ProfileCalibrationSignature;
        /// <summary>
        /// 画像作成時に使用したプロフィル
        /// </summary>
        public string AsShotProfileName;
        /// <summary>
        /// ノイズリダクションの適用有無
        /// </summary>
        public string NoiseReductionApplied;
        /// <summary>
        /// 画像作成時に使用したプロフィル名
        /// </summary>
        public string ProfileName;
        /// <summary>
        /// ProfileHueSatMapDataサンプル数
        /// </summary>
        public string ProfileHueSatMapDims;
        /// <summary>
        /// ProfileHueSatMapData1、2
        /// </summary>
        public string ProfileHueSatMapData1;
        /// <summary>
        /// ProfileHueSatMapData1、2
        /// </summary>
        public string ProfileHueSatMapData2;
        /// <summary>
        /// 画像作成時に使用したプロフィルトーンカーブ
        /// </summary>
        public string ProfileToneCurve;
        /// <summary>
        /// 画像作成時に使用したプロフィルポリシー
        /// </summary>
        public string ProfileEmbedPolicy;
        /// <summary>
        /// 画像作成時に使用したプロフィル著作権者
        /// </summary>
        public string ProfileCopyright;
        /// <summary>
        /// 色彩変換のための行列
        /// </summary>
        public string ForwardMatrix1;
        /// <summary>
        /// 色彩変換のための行列
        /// </summary>
        public string ForwardMatrix2;
        /// <summary>
        /// 画像作成時に使用したソフト名
        /// </summary>
        public string PreviewApplicationName;
        /// <summary>
        /// 画像作成時に使用したバージョン名
        /// </summary>
        public string PreviewApplicationVersion;
        /// <summary>
        /// 画像作成時に使用した画質設定ファイル
        /// </summary>
        public string PreviewSettingsName;
        /// <summary>
        /// 画像作成時に使用した画質設定ファイルダイジェスト
        /// </summary>
        public string PreviewSettingsDigest;
        /// <summary>
        /// 画像作成時に指定した色空間
        /// </summary>
        public string PreviewColorSpace;
        /// <summary>
        /// 画像作成時日時
        /// </summary>
        public string PreviewDateTime;
        /// <summary>
        /// 未知
        /// </summary>
        public string RawImageDigest;
        /// <summary>
        /// オリジナルRAWファイルデータのダイジェスト
        /// </summary>
        public string OriginalRawFileDigest;
        /// <summary>
        /// RowInterleaveFactorで入れ替えされるサイズ
        /// </summary>
        public string SubTileBlockSize;
        /// <summary>
        /// 未知
        /// </summary>
        public string RowInterleaveFactor;
        /// <summary>
        /// Proflie Look Tableのサンプル数
        /// </summary>
        public string ProfileLookTableDims;
        /// <summary>
        /// DNG画像データ作成時に色味を調整し、Exif画像と似せたカラーデータ
        /// </summary>
        public string ProfileLookTableData;
        /// <summary>
        /// OpcodeListフィールド１
        /// </summary>
        public string OpCodeList1;
        /// <summary>
        /// OpcodeListフィールド2
        /// </summary>
        public string OpCodeList2;
        /// <summary>
        /// OpcodeListフィールド3
        /// </summary>
        public string OpCodeList3;
        /// <summary>
        /// 受光面のノイズの空間的変動
        /// </summary>
        public string NoiseProfile;
        /// <summary>
        /// タイムコード
        /// </summary>
        public string TimeCodes;
        /// <summary>
        /// 撮影時のビデオソースからのフレームレート情報
        /// </summary>
        public string FrameRate;
        /// <summary>
        /// 停止時間
        /// </summary>
        public string Stop;
        /// <summary>
        /// ビデオ名
        /// </summary>
        public string ReelName;
       
        /// <summary>
        /// カメララベル
        /// </summary>
        public string CameraLabel;
    }
}
