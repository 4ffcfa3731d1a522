/*
 * Turns a JSON array of marquee entries into MarqueeMessage objects, splitting each entry's
 * message list into MarqueeObject segments. A segment that contains "@" is a name segment and
 * takes a frame id and a title id, in order, from parallel arrays. Plain text segments get -1 for
 * both ids.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 参照、取得のみ
/// </summary>
public class MarqueeData
{
    public MarqueeMessage[] MarqueeMessages;//お知らせリスト

    public MarqueeData()
    {

    }

    public MarqueeData(JSONObject json)
    {
        if (json == null)
        {
            return;
        }

        // The input must be an array whose first element is non-null; otherwise MarqueeMessages
        // stays null. Null elements later in the array leave null slots.
        if ((json.IsArray) && (json [0] != null) && (!json [0].IsNull)) 
        {
            MarqueeMessages = new MarqueeMessage[json.Count];
            for (int i = 0; i < json.Count; i++) 
            {
                JSONObject jsonMarqeeMessage = json [i];
                if (jsonMarqeeMessage == null) 
                {
                    continue;
                }
                MarqueeMessage marqueeMessage = new MarqueeMessage ();

                marqueeMessage.marqueeType = jsonMarqeeMessage.GetInt ("marqueeType", 0);
                marqueeMessage.titleId = jsonMarqeeMessage.GetInt ("titleId", 0);
            
                string[] messageArray = jsonMarqeeMessage.GetStringArray("messageList");
                int[] frameIdArray = jsonMarqeeMessage.GetIntArray("frameIdList");
                int[] titleIdArray = jsonMarqeeMessage.GetIntArray("titleIdList");
                int frameIndex = 0;

                foreach(var message in messageArray)
                {
                    var marqueeObject = new MarqueeObject();
                    // Turns literal backslash-n sequences into real newlines and removes all
                    // double quotes.
                    var text = message.Replace("\\n", "\n");
                    text = text.Replace("\"", string.Empty);

                    if(text.Contains("@"))
                    {
                        // Drops the first character, which is the "@" marker when it leads the
                        // text.
                        marqueeObject.Text = text.Substring(1);
                        marqueeObject.IsName = true;

                        // frameIndex advances only for name segments that found a frame id. Once
                        // frameIdArray runs out, FrameId and TitleId keep their default of zero
                        // instead of -1. Example: with three name segments and two frame ids, the
                        // third gets 0 and 0.
                        if(frameIndex < frameIdArray.Length)
                        {
                            marqueeObject.FrameId = frameIdArray[frameIndex];

                            if(frameIndex < titleIdArray.Length)
                            {
                                marqueeObject.TitleId = titleIdArray[frameIndex];
                            }

                            frameIndex++;
                        }
                    }
                    else
                    {
                        marqueeObject.Text = text;
                        marqueeObject.IsName = false;
                        marqueeObject.FrameId = -1;
                        marqueeObject.TitleId = -1;
                    }

                    marqueeMessage.MarqueeObjectList.Add(marqueeObject);
                }
            
                MarqueeMessages[i] = marqueeMessage;
            }
        }
    }
}

public class MarqueeMessage
{
    public int marqueeType;

    public enum MarqueeType {
        BrotherNotHave = 1, 
        BrotherHave = 2, 
        TopRankerHave = 3, 
        TopRankerHaveNoTitle = 4, 
    }
    public int titleId;
    public List<MarqueeObject> MarqueeObjectList = new List<MarqueeObject>();
}

public class MarqueeObject
{
    public string Text;
    public bool IsName;
    public int FrameId;
    public int TitleId;
}
