using UnityEngine;

// モンスター経験値アイテム消化画面
public class WidgetExpCard : UICommonWidget
{
}
