/*
 * Holds manual checks run from a scene and writes most results to the Unity log. Start shows a
 * tutorial drag prompt. The other methods compare card pictures with card sprites, map a fixed
 * combat JSON sample into ServiceCombatData, print a parsed JSON tree recursively, map location
 * XML, log a user-cards response, and lay out and scale a row of card copies. StripExtension is a
 * static helper that removes a known four-character image extension.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Tyrant.Data;
using Tyrant.Utils;

[AddComponentMenu("Tyrant/Sandbox/Sandbox")]
public class Sandbox : MonoBehaviour
{
    public struct mysettings
    {
        string name;
        string address;
    }

    /// <summary>
    /// Number of copies TestCardPerformance makes; NextCard reads index currentCard + 1, so fewer
    /// than two copies makes it read past the array.
    /// </summary>
    public int CardCount = 100;
    public Transform Card;
    public tk2dCamera cam;
    public mysettings settings;
    public UICard CardTemplate;

    public TutorialDragPrompt DragPrompt;
    public TutorialElement TutorialA = null;
    public TutorialElement TutorialB = null;

    /// <summary>
    /// Index in cards of the card shown in front; each NextCard call moves it up by one.
    /// </summary>
    private int currentCard;
    private Transform[] cards;

    private void Start()
    {
        DoTutorialDragPrompt();
    }

    public void DoTutorialDragPrompt()
    {
        DragPrompt.Prompt("tutorialA", "tutorialB");
    }

    public void VerifyCardArt()
    {
        List<Card> cards = Managers.Card.GetAllCards();
        List<string> sprites = Managers.Sprite.GetSpriteNames(TSprite.Card);

        // Counts distinct pictures because cards can share one. For example, 120 cards with 100
        // distinct pictures and 95 sprites logs a difference of 5.
        int xmlCount = cards.Select((c) => c.Picture).Distinct().Count();
        int spriteCount = sprites.Count;
        
        foreach (Card c in cards)
        {
            CardTemplate.LoadCard(c);
        }
        
        Debug.LogWarning("total xml cards: " + xmlCount + ", sprite total: "+ spriteCount + ", difference: " + (xmlCount - spriteCount));
        
        int counter = 0;
        foreach (string name in sprites)
        {
            // A sprite counts as used when some card's Picture equals its name plus .jpg, ignoring
            // case, so sprite Knight matches knight.JPG but not knight.png.
            if (!cards.Any((c) => c.Picture.ToLower() == name.ToLower()+".jpg"))
            {
                Debug.Log("card unused: " + name);
                counter++;
            }
        }
        Debug.Log("total unused card sprites: "+ counter);
    }

    public static string StripExtension(string name)
    {
        // Null or empty input logs an error and returns an empty string. Names shorter than four
        // characters cannot hold an extension and come back unchanged.
        if(string.IsNullOrEmpty(name))
        {
            Debug.LogError("empty sprite name");
            return string.Empty;  
        }
        if(name.Length < 4)
        {
            return name;
        }

        // The last four characters must start with a dot and appear in this list, which is
        // case-sensitive. hero.png gives hero, hero.PNG stays as it is, and hero.jpeg stays
        // because its extension is five characters.
        string formats = ".jpg.png.bmp.gif.swf";
        string nameExt = name.Substring(name.Length - 4, 4);

        if (nameExt[0] == '.' && formats.IndexOf(nameExt) != -1)
        {
            return name.Substring(0, name.Length - 4);
        }
        return name;
    }

    public void TestCombatMapping()
    {
        string raw = "{\"time\":1353525502,\"version\":\"0.3\",\"new_version\":true,\"battle_data\":{\"host_is_attacker\":true,\"battle_id\":12001,\"attack_commander\":\"1003\",\"attack_deck\":{\"1\":\"9\",\"2\":\"13\",\"3\":\"16\",\"4\":\"1\",\"5\":\"1\",\"6\":\"1\",\"7\":\"3001\",\"8\":\"1\",\"9\":\"1\",\"10\":\"2001\"},\"defend_commander\":\"1001\",\"enemy_size\":3,\"turn\":{\"1\":{\"draws\":[1,2,3],\"plays\":[{\"card_uid\":\"1\",\"status\":[]}]},\"2\":{\"draws\":[101,102,103],\"plays\":[{\"card_uid\":101,\"status\":[]}],\"actions\":[{\"card_uid\":101,\"skill_id\":0,\"targets\":[\"1\"],\"value\":1,\"block\":[],\"status\":[]}]},\"3\":{\"draws\":[4],\"plays\":[{\"card_uid\":\"2\",\"status\":[]}],\"actions\":[{\"card_uid\":1,\"skill_id\":\"rally\",\"targets\":[\"1\"],\"value\":1,\"status\":[{\"card_uid\":1,\"status_flag\":\"attack_boost\",\"value\":1}]},{\"card_uid\":1,\"skill_id\":0,\"targets\":[101],\"value\":2,\"block\":[],\"status\":[]}],\"end\":[{\"card_uid\":\"1\",\"status_flag\":\"attack_boost\",\"value\":0}]},\"4\":{\"plays\":[{\"card_uid\":102,\"status\":[]}],\"actions\":[{\"card_uid\":102,\"skill_id\":0,\"targets\":[\"1\"],\"value\":1,\"block\":[],\"status\":[]}]},\"5\":{\"draws\":[5]}},\"card_map\":{\"1\":\"9\",\"101\":\"1\",\"2\":\"13\",\"102\":\"2\"}},\"result\":true,\"request\":{\"message\":\"playCard\",\"battle_id\":\"12001\",\"card_uid\":\"2\",\"host_id\":\"560011\",\"user_id\":\"560011\",\"password\":\"password\"}}";
        JSONObject json = new JSONObject(raw);
        
        Debug.Log("raw json: " + json);

        // Only the battle_data field of the sample is mapped.
        ServiceCombatData combatData = new ServiceCombatData(json.GetField("battle_data"));
        Debug.Log("combat data mapped: " + combatData);
    }

    private void TestGetUserCards()
    {
    }

    void OnGetUserCardsResponse(GetUserCardsReponse res)
    {
        Debug.Log(res.Response.Result);
        Debug.Log(res.Response.TimeStamp);
        Debug.Log(res.Response.Version);
        
        foreach (ServiceCardData card in res.Cards)
        {
            Debug.Log(card.CardID);
            Debug.Log(card.Quantity);
        }
        
    }

    void TestAPICall()
    {
        Debug.Log("something");
    }

    void NextCard()
    {
        // The current card moves back to z -8 minus its index (-8 for index 0), shrinks to 0.7 and
        // fades out. The next card keeps its x and y, scales to 1.1 and moves to z -900.
        Vector3 pos = cards[currentCard].position;
        cards[currentCard].position = ScreenUtil.ToWholeVector(new Vector3(pos.x, pos.y, -5 - currentCard - 3));
        
        Hashtable table = new Hashtable();
        table.Add("scale", new Vector3(.7f, .7f, 1f));
        iTween.ScaleTo(cards[currentCard].gameObject, table);
        cards[currentCard].GetComponent<CombatCard>().FadeOut();
        currentCard++;

        pos = cards[currentCard].position;
        
        table = new Hashtable();
        table.Add("scale", new Vector3(1.1f, 1.1f, 1f));
        iTween.ScaleTo(cards[currentCard].gameObject, table);
            
        cards[currentCard].position = ScreenUtil.ToWholeVector(new Vector3(pos.x, pos.y, -900));
    }

    void TestCardPerformance()
    {
        cards = new Transform[CardCount];
        for (int i = 0; i < CardCount; i++)
        {
            Transform cardtemp = Instantiate(Card) as Transform;
            // Copies are spaced 20 units apart in x at y 300, each one z unit further than the
            // last, relative to the prefab's z. With prefab z 0, copy 5 sits at x 100, z -8.
            cardtemp.transform.position = ScreenUtil.ToWholeVector(new Vector3(20 * i, 300, cardtemp.position.z - i - 3));
            cardtemp.localScale = new Vector3(.7f, .7f, 1f);
            
            cards[i] = cardtemp;
        }
        
        NextCard();
    }

    void TestJSON()
    {
        string jsonString = "{\"turn\":{\"7\":{\"plays\":[[\"4\",[]]],\"actions\":[{\"card_uid\":3,\"skill_id\":0,\"targets\":[102],\"value\":1,\"block\":[],\"status\":[]},{\"card_uid\":4,\"skill_id\":0,\"targets\":[103],\"value\":1,\"block\":[],\"status\":[]}]},\"8\":{\"actions\":[{\"card_uid\":103,\"skill_id\":0,\"targets\":[\"3\"],\"value\":1,\"block\":[],\"status\":[]}]},\"9\":{\"plays\":[[5,[]]],\"actions\":[{\"card_uid\":4,\"skill_id\":0,\"targets\":[103],\"value\":1,\"block\":[],\"status\":[]},{\"card_uid\":5,\"skill_id\":0,\"targets\":-2,\"value\":1}]}},\"card_map\":{\"1\":\"6\",\"101\":\"501\",\"2\":\"6\",\"102\":\"501\",\"3\":\"6\",\"103\":\"501\",\"4\":\"6\",\"5\":\"6\"},\"end_time\":1350589155,\"winner\":1,\"mission_id\":\"1\",\"mission_info\":{\"number\":21,\"complete\":1},\"xp_reward\":\"2\",\"money_reward\":4,\"rep\":[],\"item\":[],\"achievements\":[{\"achievement_id\":\"4\",\"complete\":0,\"number\":47},{\"achievement_id\":\"5\",\"complete\":0,\"number\":47},{\"achievement_id\":\"6\",\"complete\":0,\"number\":47},{\"achievement_id\":\"7\",\"complete\":0,\"number\":47}],\"time\":1350589155,\"version\":\"2.2.67\",\"money\":40296302,\"cash\":\"4995352\",\"tokens_bought\":\"5120\",\"xp\":30543,\"energy\":169,\"max_energy\":170,\"extra_decks\":6,\"stamina\":300,\"max_stamina\":300,\"energy_cost\":10}";
        JSONObject j = new JSONObject(jsonString);
        Debug.Log("json decoded");

        // Walks and logs the whole parsed tree first, then reads the top-level time field by key.
        accessData(j);
        
        JSONObject temp = j["time"];
        Debug.Log(temp.ToString());
    }
    
    void TestXML()
    {
        IDataMapper mapper = new LocationMapper();

        TextAsset textAsset = ResourceLoader.ToTextAsset("missions");
        Debug.Log(textAsset);
        
        System.Xml.XmlDocument doc = XMLParser.ToXmlDoc(textAsset);
        
        // Logs the name child of the root's first element to check the XML parsed.
        Debug.Log(doc.DocumentElement.FirstChild.SelectSingleNode("name").InnerText);
        
        // LocationMapper turns the document into GameModel entries, and each is logged with
        // ToString.
        List<GameModel> data = mapper.Map(doc);
        foreach (GameModel location in data)
        {
            Debug.Log(location.ToString());
        }
    }
    
    // implementation of the JSON access tester
    void accessData(JSONObject obj)
    {
        Debug.Log("json access data started..." + obj.list.Count);
        
        if (obj == null)
        {
            Debug.Log("json failed");
        }

        // Objects and arrays recurse and leaf values log by type, using str, n or b. Each call
        // first logs its start line. Object keys are logged before their values, and an object
        // ends with json object done.
        switch (obj.type)
        {
            case JSONObject.Type.OBJECT:
                for (int i = 0; i < obj.list.Count; i++)
                {
                    string key = obj.keys[i];
                    JSONObject j = obj.list[i];
                    Debug.Log(key);
                    accessData(j);
                }
                Debug.Log("json object done");
                break;
            case JSONObject.Type.ARRAY:
                foreach (JSONObject j in obj.list)
                {
                    Debug.Log("json array...");
                    accessData(j);
                }
                break;
            case JSONObject.Type.STRING:
                Debug.Log(obj.str);
                break;
            case JSONObject.Type.NUMBER:
                Debug.Log(obj.n);
                break;
            case JSONObject.Type.BOOL:
                Debug.Log(obj.b);
                break;
            case JSONObject.Type.NULL:
                Debug.Log("NULL");
                break;
            default:
                Debug.Log(obj.ToString());
                break;
        }
    }

    private void Update()
    {
        
    }
}
