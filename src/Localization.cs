/*
 * Keeps the user-facing text for a small set of languages in static dictionaries and answers
 * lookups against them. Initialize fills Languages with name-to-code pairs and picks a code: the
 * saved setting first, then the operating system's UI language, then a default. It stores that
 * code in CurrentLanguage and passes it to LoadTranslations. LoadTranslations fills Translations
 * with shared entries plus one language block. Translate reads Translations and fills numbered
 * placeholders from its arguments, while the three language-list helpers walk Languages.Keys in
 * the same enumeration order, so a position from one matches the others. Text constants are
 * fetched through StringTable.ok by numeric id rather than written inline.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Play;

/// <summary>
/// All state is static, so there is one language list and one text table per process. Until
/// Initialize has run, Translations is empty and Translate returns only wrapped keys; the list
/// helpers see an empty Languages and return an empty list, -1 or String.Empty.
/// </summary>
public static class Localization
{
    /// <summary>
    /// Stays null until Initialize assigns it. Afterwards it holds either the saved code that
    /// matched a Languages value, a code chosen from the system language, or the default.
    /// LoadTranslations does not touch this field, so loading texts for another code by calling
    /// LoadTranslations directly leaves CurrentLanguage on the earlier code.
    /// </summary>
    public static String CurrentLanguage = null; //language set
    /// <summary>
    /// Keys are text ids and values are the texts for the chosen language. Entries are added only
    /// by LoadTranslations through Add and nothing in this class removes them. Translate is the
    /// only reader, so a key missing here shows up as the wrapped key rather than as an exception.
    /// </summary>
    public static Dictionary<String, String> Translations = new Dictionary<string, string>(); //translations map
    /// <summary>
    /// The key is the language name and the value is its code. GetLanguageNames and GetLanguageAt
    /// with asName set return keys. The saved setting, the system-language branches and
    /// LoadTranslations all deal in the values. IndexOfLanguage accepts either form.
    /// </summary>
    public static Dictionary<String, String> Languages = new Dictionary<string, string>(); //language/ language code map

    /// <summary>
    /// Fills Languages, picks the current language, then loads its texts. The lookup order is the
    /// saved setting first, then the system UI language, then the default. Every step uses
    /// Dictionary.Add, which throws ArgumentException on a key that is already present. A second
    /// call would therefore throw on the first Languages.Add before anything is reloaded.
    /// </summary>
    public static void Initialize()
    {
        // The value here has the same table id as the default code assigned further down, so the
        // default is also one of the listed codes and IndexOfLanguage can locate it.
        Languages.Add(StringTable.ok(1857389176), StringTable.ok(1857389166));
        // The values of this entry and the next two are the codes that LoadTranslations tests for
        // its three language blocks. They are also the codes the system-language branches below
        // assign, so a language reached through either route gets its own block.
        Languages.Add(StringTable.ok(1857392017), StringTable.ok(1857392001));
        // A new language needs an entry here and a matching branch in LoadTranslations. Without
        // the branch its code drops into the fallback block, and the saved setting can only select
        // codes listed here.
        Languages.Add(StringTable.ok(1857392008), StringTable.ok(1857392033));
        // This makes four entries, so the list helpers see positions 0 to 3.
        Languages.Add(StringTable.ok(1857392040), StringTable.ok(1857392065));

        // language gets a value on every path before use. systemLanguage is assigned only when the
        // saved setting did not resolve the choice.
        String language, systemLanguage;
        // Turns true only when the saved value equals a listed code. It decides whether the system
        // language is consulted.
        Boolean found = false;
        // Starting value that survives when neither the saved setting nor the system language
        // selects anything else. It uses the same id as the first Languages value.
        language = StringTable.ok(1857389166);

        // Get is reached only after IsSet reports the setting, so the lookup is skipped entirely
        // when nothing was saved.
        if (Config.IsSet(StringTable.ok(1857392072)))
        {
            // The saved value is compared with Languages values, not keys, so it has to hold a
            // code. A saved language name does not match here, and the choice then falls to the
            // system language.
            String configured = Config.Get(StringTable.ok(1857392072));
            // Linear scan over the four entries. The comparison is an ordinal string equality, so
            // a code differing only in case does not match.
            foreach (String name in Languages.Keys)
            {
                // Equality with a listed value is the only acceptance test. An empty or unlisted
                // saved value leaves found false.
                if (Languages[name] == configured)
                {
                    // Setting found here is what stops the system-language branch below from
                    // overriding a valid saved choice.
                    found = true;
                    // configured equals the matched value at this point, so assigning it is the
                    // same as assigning Languages[name].
                    language = configured;
                    // Stops at the first match. Since only equality with configured is tested, a
                    // later entry with the same code would not change the result.
                    break;
                }
            }
        }

        // Runs when nothing was saved or the saved code is not listed. Example: a saved value that
        // equals no Languages value leaves found false, and the choice comes from the system
        // language or the default.
        if (!found)
        {
            // InstalledUICulture reflects the UI language of the operating system installation,
            // not the thread's CurrentUICulture, so changing the thread culture before this call
            // does not alter the choice. TwoLetterISOLanguageName drops the region, so regional
            // variants of one language yield the same code.
            systemLanguage = CultureInfo.InstalledUICulture.TwoLetterISOLanguageName;

            // Two system codes collapse onto one listed code here, and the third branch does the
            // same with another pair. A system code that matches none of the three branches leaves
            // the default from above in place.
            if (systemLanguage == StringTable.ok(1857392033) || systemLanguage == StringTable.ok(1857392097))
            {
                // The result is the third Languages value. Example: a system code equal to the
                // string of table id 1857392097 takes this branch and ends up with the code of id
                // 1857392033.
                language = StringTable.ok(1857392033);
            }
            else if (systemLanguage == StringTable.ok(1857392065))
            {
                // Only a single system code leads to the fourth Languages value; the code compared
                // and the code assigned share one table id.
                language = StringTable.ok(1857392065);
            }
            else if (systemLanguage == StringTable.ok(1857392001) || systemLanguage == StringTable.ok(1857392104))
            {
                // Assigns the second Languages value, for either of the two system codes tested
                // just above.
                language = StringTable.ok(1857392001);
            }
        }

        // Set before the texts are loaded, so if LoadTranslations throws ArgumentException on a
        // duplicate key, CurrentLanguage already names the code whose texts failed to load.
        CurrentLanguage = language;
        // The chosen code is passed on unchanged. LoadTranslations selects its block by comparing
        // the code with the same table ids used in the branches above.
        LoadTranslations(language);
    }

    /// <summary>
    /// Appends to Translations without clearing it, first the shared entries and then at most one
    /// language block chosen by comparing the code against table ids. Because Add throws
    /// ArgumentException on an existing key, a second call on a filled Translations fails at the
    /// first shared entry, after which nothing more is added. A null code fails every equality test
    /// below and so takes the fallback block. The method does not set CurrentLanguage.
    /// </summary>
    public static void LoadTranslations(String language)
    {
        // These entries are added for every language, including the code tested just below. Their
        // keys must not appear again in any language block below, or Add throws. Several of them
        // share the same text value, which Dictionary allows because only keys have to be unique.
        Translations.Add(StringTable.ok(1857391891), StringTable.ok(1857391875));
        // Its value id is repeated two lines below under another key. From here on the shared
        // lines form runs of seven, in which the first and third lines share one value id and the
        // sixth uses an id common to all runs.
        Translations.Add(StringTable.ok(1857391963), StringTable.ok(1857391985));
        Translations.Add(StringTable.ok(1857391976), StringTable.ok(1857391744));
        Translations.Add(StringTable.ok(1857391865), StringTable.ok(1857391985));
        Translations.Add(StringTable.ok(1857391647), StringTable.ok(1857391627));
        Translations.Add(StringTable.ok(1857391677), StringTable.ok(1857391662));
        // Value id 1857399790 recurs at the sixth line of each following run, so the table text
        // behind it is shown for five keys. Changing the id passed here affects only this key.
        Translations.Add(StringTable.ok(1857391697), StringTable.ok(1857399790));
        Translations.Add(StringTable.ok(1857391682), StringTable.ok(1857391730));
        // Second run of seven. It follows the same layout, with the first and third lines sharing
        // value id 1857392599.
        Translations.Add(StringTable.ok(1857392569), StringTable.ok(1857392599));
        Translations.Add(StringTable.ok(1857392591), StringTable.ok(1857392615));
        Translations.Add(StringTable.ok(1857392472), StringTable.ok(1857392599));
        Translations.Add(StringTable.ok(1857392510), StringTable.ok(1857392490));
        Translations.Add(StringTable.ok(1857392284), StringTable.ok(1857392265));
        Translations.Add(StringTable.ok(1857392307), StringTable.ok(1857399790));
        Translations.Add(StringTable.ok(1857392300), StringTable.ok(1857392348));
        // Third run. Its first and third lines share value id 1857392239.
        Translations.Add(StringTable.ok(1857392241), StringTable.ok(1857392239));
        Translations.Add(StringTable.ok(1857390978), StringTable.ok(1857391034));
        Translations.Add(StringTable.ok(1857390737), StringTable.ok(1857392239));
        Translations.Add(StringTable.ok(1857390775), StringTable.ok(1857390755));
        Translations.Add(StringTable.ok(1857390804), StringTable.ok(1857390785));
        Translations.Add(StringTable.ok(1857390836), StringTable.ok(1857399790));
        Translations.Add(StringTable.ok(1857390817), StringTable.ok(1857390609));
        // Fourth run. Its first and third lines share value id 1857391538.
        Translations.Add(StringTable.ok(1857391492), StringTable.ok(1857391538));
        Translations.Add(StringTable.ok(1857391577), StringTable.ok(1857391601));
        Translations.Add(StringTable.ok(1857391316), StringTable.ok(1857391538));
        Translations.Add(StringTable.ok(1857391306), StringTable.ok(1857391334));
        Translations.Add(StringTable.ok(1857391125), StringTable.ok(1857391110));
        Translations.Add(StringTable.ok(1857391157), StringTable.ok(1857399790));
        Translations.Add(StringTable.ok(1857391142), StringTable.ok(1857391190));
        // Fifth and last run. Its first and third lines share value id 1857394056.
        Translations.Add(StringTable.ok(1857394066), StringTable.ok(1857394056));
        Translations.Add(StringTable.ok(1857394107), StringTable.ok(1857394131));
        Translations.Add(StringTable.ok(1857393968), StringTable.ok(1857394056));
        Translations.Add(StringTable.ok(1857394006), StringTable.ok(1857393986));
        Translations.Add(StringTable.ok(1857394037), StringTable.ok(1857394022));
        Translations.Add(StringTable.ok(1857394024), StringTable.ok(1857399790));
        // Last shared entry. None of these shared keys appears again in the language blocks, which
        // start with key 1857394809.
        Translations.Add(StringTable.ok(1857389333), StringTable.ok(1857393797));

        // A code equal to this table id skips every language block and leaves Translations with
        // only the shared entries, so Translate returns the wrapped key for block keys in that
        // language. Other codes, including null, enter the block selection.
        if (language != StringTable.ok(1857394806))
        {
            // This code equals the value of the second Languages entry, so a language
            // picked from the list lands here.
            if (language == StringTable.ok(1857392001))
            {
                // First key of this block. The other two language blocks and the fallback add the
                // same key ids in the same order, so a key added here needs a line in each of them
                // too. Otherwise Translate returns the wrapped key in those languages.
                Translations.Add(StringTable.ok(1857394809), StringTable.ok(1857395612));
                Translations.Add(StringTable.ok(1857395685), StringTable.ok(1857395462));
                Translations.Add(StringTable.ok(1857395542), StringTable.ok(1857395520));
                Translations.Add(StringTable.ok(1857395428), StringTable.ok(1857395228));
                Translations.Add(StringTable.ok(1857395238), StringTable.ok(1857395293));
                Translations.Add(StringTable.ok(1857414640), StringTable.ok(1857414421));
                Translations.Add(StringTable.ok(1857414450), StringTable.ok(1857414446));
                Translations.Add(StringTable.ok(1857414346), StringTable.ok(1857414380));
                Translations.Add(StringTable.ok(1857414204), StringTable.ok(1857414225));
                Translations.Add(StringTable.ok(1857414268), StringTable.ok(1857414251));
                Translations.Add(StringTable.ok(1857390493), StringTable.ok(1857414962));
                Translations.Add(StringTable.ok(1857390181), StringTable.ok(1857414947));
                Translations.Add(StringTable.ok(1857414992), StringTable.ok(1857414987));
                // Shares its value id with keys 1857389092 and 1857406504 further down. In all
                // four blocks these three keys are given one common value id, so they show one
                // text per language.
                Translations.Add(StringTable.ok(1857415012), StringTable.ok(1857414802));
                Translations.Add(StringTable.ok(1857400423), StringTable.ok(1857414797));
                Translations.Add(StringTable.ok(1857388917), StringTable.ok(1857414834));
                Translations.Add(StringTable.ok(1857388678), StringTable.ok(1857414868));
                Translations.Add(StringTable.ok(1857389596), StringTable.ok(1857414904));
                Translations.Add(StringTable.ok(1857403806), StringTable.ok(1857414888));
                Translations.Add(StringTable.ok(1857403003), StringTable.ok(1857413590));
                Translations.Add(StringTable.ok(1857390281), StringTable.ok(1857413582));
                Translations.Add(StringTable.ok(1857390330), StringTable.ok(1857413611));
                Translations.Add(StringTable.ok(1857389796), StringTable.ok(1857413428));
                Translations.Add(StringTable.ok(1857390290), StringTable.ok(1857413423));
                Translations.Add(StringTable.ok(1857389356), StringTable.ok(1857413464));
                Translations.Add(StringTable.ok(1857389227), StringTable.ok(1857413450));
                Translations.Add(StringTable.ok(1857389232), StringTable.ok(1857413484));
                Translations.Add(StringTable.ok(1857389571), StringTable.ok(1857413254));
                Translations.Add(StringTable.ok(1857389605), StringTable.ok(1857413331));
                Translations.Add(StringTable.ok(1857389654), StringTable.ok(1857413360));
                Translations.Add(StringTable.ok(1857389644), StringTable.ok(1857413139));
                Translations.Add(StringTable.ok(1857389671), StringTable.ok(1857413170));
                Translations.Add(StringTable.ok(1857413204), StringTable.ok(1857413197));
                Translations.Add(StringTable.ok(1857413241), StringTable.ok(1857414036));
                // The value id here is reused two lines below for key 1857413998. The same pairing
                // of these two keys holds in the other three blocks.
                Translations.Add(StringTable.ok(1857414093), StringTable.ok(1857414118));
                Translations.Add(StringTable.ok(1857413889), StringTable.ok(1857413942));
                Translations.Add(StringTable.ok(1857413998), StringTable.ok(1857414118));
                Translations.Add(StringTable.ok(1857413765), StringTable.ok(1857413814));
                Translations.Add(StringTable.ok(1857416609), StringTable.ok(1857416664));
                Translations.Add(StringTable.ok(1857389189), StringTable.ok(1857416689));
                Translations.Add(StringTable.ok(1857389408), StringTable.ok(1857416369));
                Translations.Add(StringTable.ok(1857389425), StringTable.ok(1857416413));
                Translations.Add(StringTable.ok(1857389400), StringTable.ok(1857416244));
                Translations.Add(StringTable.ok(1857390171), StringTable.ok(1857416224));
                Translations.Add(StringTable.ok(1857390442), StringTable.ok(1857416256));
                Translations.Add(StringTable.ok(1857390222), StringTable.ok(1857416300));
                Translations.Add(StringTable.ok(1857389006), StringTable.ok(1857417172));
                Translations.Add(StringTable.ok(1857388822), StringTable.ok(1857417167));
                Translations.Add(StringTable.ok(1857390109), StringTable.ok(1857417051));
                Translations.Add(StringTable.ok(1857390141), StringTable.ok(1857417085));
                Translations.Add(StringTable.ok(1857389290), StringTable.ok(1857416875));
                Translations.Add(StringTable.ok(1857389261), StringTable.ok(1857416743));
                Translations.Add(StringTable.ok(1857416770), StringTable.ok(1857416819));
                Translations.Add(StringTable.ok(1857403086), StringTable.ok(1857416800));
                Translations.Add(StringTable.ok(1857390472), StringTable.ok(1857415578));
                Translations.Add(StringTable.ok(1857390527), StringTable.ok(1857415560));
                Translations.Add(StringTable.ok(1857389895), StringTable.ok(1857415610));
                Translations.Add(StringTable.ok(1857399714), StringTable.ok(1857415598));
                // Key 1857389941 gets this same value id in the fallback block, so both blocks
                // store the same text for it.
                Translations.Add(StringTable.ok(1857389941), StringTable.ok(1857415635));
                Translations.Add(StringTable.ok(1857389925), StringTable.ok(1857415619));
                Translations.Add(StringTable.ok(1857389715), StringTable.ok(1857415659));
                Translations.Add(StringTable.ok(1857389744), StringTable.ok(1857415467));
                Translations.Add(StringTable.ok(1857415533), StringTable.ok(1857415309));
                Translations.Add(StringTable.ok(1857389781), StringTable.ok(1857415414));
                Translations.Add(StringTable.ok(1857389773), StringTable.ok(1857415183));
                Translations.Add(StringTable.ok(1857415204), StringTable.ok(1857415249));
                Translations.Add(StringTable.ok(1857416069), StringTable.ok(1857416124));
                Translations.Add(StringTable.ok(1857389471), StringTable.ok(1857416147));
                Translations.Add(StringTable.ok(1857389502), StringTable.ok(1857416167));
                Translations.Add(StringTable.ok(1857389092), StringTable.ok(1857414802));
                // Shares a value id with keys 1857400555 and 1857406532 further down, and the
                // second and third blocks group the same three keys. In the fallback block, key
                // 1857400555 is given a different value id than the other two.
                Translations.Add(StringTable.ok(1857389141), StringTable.ok(1857415850));
                Translations.Add(StringTable.ok(1857390552), StringTable.ok(1857415903));
                Translations.Add(StringTable.ok(1857390577), StringTable.ok(1857415935));
                Translations.Add(StringTable.ok(1857390568), StringTable.ok(1857418532));
                Translations.Add(StringTable.ok(1857418383), StringTable.ok(1857418427));
                Translations.Add(StringTable.ok(1857418436), StringTable.ok(1857418491));
                Translations.Add(StringTable.ok(1857418246), StringTable.ok(1857418296));
                Translations.Add(StringTable.ok(1857418330), StringTable.ok(1857418363));
                // All four blocks pass value id 1857419258 for this key, so the entry does not
                // differ between languages.
                Translations.Add(StringTable.ok(1857419226), StringTable.ok(1857419258));
                Translations.Add(StringTable.ok(1857419245), StringTable.ok(1857419034));
                Translations.Add(StringTable.ok(1857419048), StringTable.ok(1857419087));
                Translations.Add(StringTable.ok(1857418980), StringTable.ok(1857418758));
                Translations.Add(StringTable.ok(1857417607), StringTable.ok(1857417641));
                Translations.Add(StringTable.ok(1857417499), StringTable.ok(1857417520));
                Translations.Add(StringTable.ok(1857417581), StringTable.ok(1857417374));
                Translations.Add(StringTable.ok(1857417431), StringTable.ok(1857417416));
                Translations.Add(StringTable.ok(1857417220), StringTable.ok(1857417267));
                Translations.Add(StringTable.ok(1857417341), StringTable.ok(1857417314));
                Translations.Add(StringTable.ok(1857418146), StringTable.ok(1857418201));
                Translations.Add(StringTable.ok(1857418237), StringTable.ok(1857418217));
                Translations.Add(StringTable.ok(1857418072), StringTable.ok(1857418059));
                Translations.Add(StringTable.ok(1857417973), StringTable.ok(1857417966));
                Translations.Add(StringTable.ok(1857417791), StringTable.ok(1857417811));
                // Its value id is reused for key 1857398979 further down in this block. The third
                // block and the fallback pair these two keys in the same way with their own ids.
                Translations.Add(StringTable.ok(1857404860), StringTable.ok(1857420791));
                // The third block and the fallback use this same value id for key 1857402435.
                Translations.Add(StringTable.ok(1857402435), StringTable.ok(1857420768));
                // The fallback block reuses this value id for key 1857401242. The second and third
                // blocks have their own.
                Translations.Add(StringTable.ok(1857401242), StringTable.ok(1857420566));
                Translations.Add(StringTable.ok(1857401299), StringTable.ok(1857420549));
                Translations.Add(StringTable.ok(1857401324), StringTable.ok(1857420555));
                Translations.Add(StringTable.ok(1857402379), StringTable.ok(1857420601));
                Translations.Add(StringTable.ok(1857402404), StringTable.ok(1857420418));
                Translations.Add(StringTable.ok(1857402727), StringTable.ok(1857420465));
                Translations.Add(StringTable.ok(1857402523), StringTable.ok(1857420457));
                Translations.Add(StringTable.ok(1857402469), StringTable.ok(1857420311));
                Translations.Add(StringTable.ok(1857401277), StringTable.ok(1857420301));
                Translations.Add(StringTable.ok(1857401288), StringTable.ok(1857420344));
                Translations.Add(StringTable.ok(1857401094), StringTable.ok(1857420374));
                Translations.Add(StringTable.ok(1857404279), StringTable.ok(1857420360));
                Translations.Add(StringTable.ok(1857404037), StringTable.ok(1857420408));
                Translations.Add(StringTable.ok(1857389342), StringTable.ok(1857420399));
                // In the fallback block, this key and the three after it are given value ids equal
                // to their key ids.
                Translations.Add(StringTable.ok(1857421211), StringTable.ok(1857421196));
                Translations.Add(StringTable.ok(1857421233), StringTable.ok(1857421221));
                Translations.Add(StringTable.ok(1857421225), StringTable.ok(1857421279));
                Translations.Add(StringTable.ok(1857421261), StringTable.ok(1857421299));
                Translations.Add(StringTable.ok(1857421280), StringTable.ok(1857421084));
                Translations.Add(StringTable.ok(1857421062), StringTable.ok(1857421117));
                Translations.Add(StringTable.ok(1857421094), StringTable.ok(1857421151));
                Translations.Add(StringTable.ok(1857421122), StringTable.ok(1857421179));
                // This key and the three after it, up to key 1857420974, take the same value ids
                // in all four blocks. Editing one of these lines without the matching ones
                // elsewhere makes the languages differ for that key.
                Translations.Add(StringTable.ok(1857421161), StringTable.ok(1857420952));
                Translations.Add(StringTable.ok(1857420928), StringTable.ok(1857399870));
                Translations.Add(StringTable.ok(1857420978), StringTable.ok(1857403229));
                Translations.Add(StringTable.ok(1857420974), StringTable.ok(1857403205));
                Translations.Add(StringTable.ok(1857388905), StringTable.ok(1857421018));
                Translations.Add(StringTable.ok(1857388903), StringTable.ok(1857421006));
                Translations.Add(StringTable.ok(1857421055), StringTable.ok(1857420823));
                Translations.Add(StringTable.ok(1857420813), StringTable.ok(1857420836));
                // The fallback block uses the same value id for key 1857420883.
                Translations.Add(StringTable.ok(1857420883), StringTable.ok(1857420874));
                Translations.Add(StringTable.ok(1857420921), StringTable.ok(1857419679));
                Translations.Add(StringTable.ok(1857419697), StringTable.ok(1857419733));
                Translations.Add(StringTable.ok(1857419727), StringTable.ok(1857419770));
                // Its value id is reused for key 1857399399 further down in this block. The third
                // block and the fallback pair the same two keys.
                Translations.Add(StringTable.ok(1857419539), StringTable.ok(1857419569));
                Translations.Add(StringTable.ok(1857419566), StringTable.ok(1857419596));
                Translations.Add(StringTable.ok(1857419631), StringTable.ok(1857419447));
                Translations.Add(StringTable.ok(1857419486), StringTable.ok(1857419514));
                // The fallback block reuses this value id for key 1857400574.
                Translations.Add(StringTable.ok(1857400574), StringTable.ok(1857419288));
                Translations.Add(StringTable.ok(1857400555), StringTable.ok(1857415850));
                Translations.Add(StringTable.ok(1857400325), StringTable.ok(1857419276));
                Translations.Add(StringTable.ok(1857400380), StringTable.ok(1857419327));
                // The third block and the fallback pass this same value id for key 1857398972.
                Translations.Add(StringTable.ok(1857398972), StringTable.ok(1857419307));
                Translations.Add(StringTable.ok(1857398953), StringTable.ok(1857419332));
                Translations.Add(StringTable.ok(1857398979), StringTable.ok(1857420791));
                Translations.Add(StringTable.ok(1857399702), StringTable.ok(1857419365));
                Translations.Add(StringTable.ok(1857399688), StringTable.ok(1857420167));
                Translations.Add(StringTable.ok(1857399612), StringTable.ok(1857420223));
                Translations.Add(StringTable.ok(1857399629), StringTable.ok(1857420262));
                Translations.Add(StringTable.ok(1857399653), StringTable.ok(1857420047));
                Translations.Add(StringTable.ok(1857399434), StringTable.ok(1857420110));
                Translations.Add(StringTable.ok(1857399469), StringTable.ok(1857419926));
                Translations.Add(StringTable.ok(1857399491), StringTable.ok(1857419938));
                Translations.Add(StringTable.ok(1857400395), StringTable.ok(1857420025));
                Translations.Add(StringTable.ok(1857400406), StringTable.ok(1857420013));
                Translations.Add(StringTable.ok(1857399187), StringTable.ok(1857419801));
                Translations.Add(StringTable.ok(1857399221), StringTable.ok(1857419837));
                Translations.Add(StringTable.ok(1857399203), StringTable.ok(1857419809));
                Translations.Add(StringTable.ok(1857399233), StringTable.ok(1857419871));
                Translations.Add(StringTable.ok(1857399283), StringTable.ok(1857406362));
                Translations.Add(StringTable.ok(1857399399), StringTable.ok(1857419569));
                Translations.Add(StringTable.ok(1857402244), StringTable.ok(1857406238));
                Translations.Add(StringTable.ok(1857402276), StringTable.ok(1857406250));
                Translations.Add(StringTable.ok(1857402308), StringTable.ok(1857406335));
                Translations.Add(StringTable.ok(1857402120), StringTable.ok(1857406098));
                Translations.Add(StringTable.ok(1857402339), StringTable.ok(1857406141));
                Translations.Add(StringTable.ok(1857402239), StringTable.ok(1857406164));
                Translations.Add(StringTable.ok(1857401989), StringTable.ok(1857406188));
                Translations.Add(StringTable.ok(1857402042), StringTable.ok(1857405990));
                Translations.Add(StringTable.ok(1857402158), StringTable.ok(1857406073));
                Translations.Add(StringTable.ok(1857401914), StringTable.ok(1857406900));
                Translations.Add(StringTable.ok(1857401377), StringTable.ok(1857406727));
                Translations.Add(StringTable.ok(1857401420), StringTable.ok(1857406770));
                Translations.Add(StringTable.ok(1857401454), StringTable.ok(1857406785));
                Translations.Add(StringTable.ok(1857404190), StringTable.ok(1857406831));
                Translations.Add(StringTable.ok(1857404214), StringTable.ok(1857406683));
                Translations.Add(StringTable.ok(1857406699), StringTable.ok(1857406491));
                Translations.Add(StringTable.ok(1857406472), StringTable.ok(1857406520));
                Translations.Add(StringTable.ok(1857406504), StringTable.ok(1857414802));
                Translations.Add(StringTable.ok(1857406532), StringTable.ok(1857415850));
                Translations.Add(StringTable.ok(1857406582), StringTable.ok(1857406575));
                Translations.Add(StringTable.ok(1857405324), StringTable.ok(1857405345));
                // Last key of the block. The other blocks also close with this key, which keeps
                // the four key lists aligned line for line.
                Translations.Add(StringTable.ok(1857405402), StringTable.ok(1857405439));
                // Returns early so the other blocks, which reuse the same keys, never run. Without
                // this, Add would throw on the first key of the next block.
                return;
            }

            // This code equals the value of the third Languages entry.
            if (language == StringTable.ok(1857392033))
            {
                // Same keys and order as the first block, each with this block's own value ids.
                // Where both blocks pass the same value id, as for the four keys from 1857421161
                // on, the entry is identical in both.
                Translations.Add(StringTable.ok(1857394809), StringTable.ok(1857405204));
                Translations.Add(StringTable.ok(1857395685), StringTable.ok(1857405173));
                Translations.Add(StringTable.ok(1857395542), StringTable.ok(1857404990));
                Translations.Add(StringTable.ok(1857395428), StringTable.ok(1857405809));
                Translations.Add(StringTable.ok(1857395238), StringTable.ok(1857405628));
                Translations.Add(StringTable.ok(1857414640), StringTable.ok(1857408449));
                Translations.Add(StringTable.ok(1857414450), StringTable.ok(1857408260));
                Translations.Add(StringTable.ok(1857414346), StringTable.ok(1857408041));
                Translations.Add(StringTable.ok(1857414204), StringTable.ok(1857408100));
                Translations.Add(StringTable.ok(1857414268), StringTable.ok(1857408953));
                Translations.Add(StringTable.ok(1857390493), StringTable.ok(1857408529));
                Translations.Add(StringTable.ok(1857390181), StringTable.ok(1857408522));
                Translations.Add(StringTable.ok(1857414992), StringTable.ok(1857408551));
                // Together with the entries for keys 1857389092 and 1857406504, this repeats the
                // first block's grouping of three keys under one value id, here 1857408600.
                Translations.Add(StringTable.ok(1857415012), StringTable.ok(1857408600));
                Translations.Add(StringTable.ok(1857400423), StringTable.ok(1857408627));
                Translations.Add(StringTable.ok(1857388917), StringTable.ok(1857408620));
                Translations.Add(StringTable.ok(1857388678), StringTable.ok(1857407399));
                Translations.Add(StringTable.ok(1857389596), StringTable.ok(1857407232));
                Translations.Add(StringTable.ok(1857403806), StringTable.ok(1857407283));
                Translations.Add(StringTable.ok(1857403003), StringTable.ok(1857407932));
                Translations.Add(StringTable.ok(1857390281), StringTable.ok(1857407989));
                Translations.Add(StringTable.ok(1857390330), StringTable.ok(1857407796));
                Translations.Add(StringTable.ok(1857389796), StringTable.ok(1857407863));
                Translations.Add(StringTable.ok(1857390290), StringTable.ok(1857407644));
                Translations.Add(StringTable.ok(1857389356), StringTable.ok(1857407667));
                Translations.Add(StringTable.ok(1857389227), StringTable.ok(1857407698));
                Translations.Add(StringTable.ok(1857389232), StringTable.ok(1857407717));
                Translations.Add(StringTable.ok(1857389571), StringTable.ok(1857407502));
                Translations.Add(StringTable.ok(1857389605), StringTable.ok(1857407585));
                Translations.Add(StringTable.ok(1857389654), StringTable.ok(1857410486));
                Translations.Add(StringTable.ok(1857389644), StringTable.ok(1857410511));
                Translations.Add(StringTable.ok(1857389671), StringTable.ok(1857410318));
                Translations.Add(StringTable.ok(1857413204), StringTable.ok(1857410389));
                Translations.Add(StringTable.ok(1857413241), StringTable.ok(1857410422));
                // Value id 1857410275 appears again two lines below, matching the pairing in the
                // first block.
                Translations.Add(StringTable.ok(1857414093), StringTable.ok(1857410275));
                Translations.Add(StringTable.ok(1857413889), StringTable.ok(1857410108));
                Translations.Add(StringTable.ok(1857413998), StringTable.ok(1857410275));
                Translations.Add(StringTable.ok(1857413765), StringTable.ok(1857411015));
                Translations.Add(StringTable.ok(1857416609), StringTable.ok(1857410646));
                Translations.Add(StringTable.ok(1857389189), StringTable.ok(1857410657));
                Translations.Add(StringTable.ok(1857389408), StringTable.ok(1857409160));
                Translations.Add(StringTable.ok(1857389425), StringTable.ok(1857409221));
                Translations.Add(StringTable.ok(1857389400), StringTable.ok(1857409938));
                Translations.Add(StringTable.ok(1857390171), StringTable.ok(1857409981));
                Translations.Add(StringTable.ok(1857390442), StringTable.ok(1857409992));
                Translations.Add(StringTable.ok(1857390222), StringTable.ok(1857409793));
                Translations.Add(StringTable.ok(1857389006), StringTable.ok(1857409744));
                Translations.Add(StringTable.ok(1857388822), StringTable.ok(1857409765));
                Translations.Add(StringTable.ok(1857390109), StringTable.ok(1857412526));
                Translations.Add(StringTable.ok(1857390141), StringTable.ok(1857412607));
                Translations.Add(StringTable.ok(1857389290), StringTable.ok(1857412246));
                Translations.Add(StringTable.ok(1857389261), StringTable.ok(1857413023));
                Translations.Add(StringTable.ok(1857416770), StringTable.ok(1857413074));
                Translations.Add(StringTable.ok(1857403086), StringTable.ok(1857413105));
                Translations.Add(StringTable.ok(1857390472), StringTable.ok(1857412918));
                Translations.Add(StringTable.ok(1857390527), StringTable.ok(1857412909));
                Translations.Add(StringTable.ok(1857389895), StringTable.ok(1857412930));
                Translations.Add(StringTable.ok(1857399714), StringTable.ok(1857412989));
                Translations.Add(StringTable.ok(1857389941), StringTable.ok(1857412962));
                Translations.Add(StringTable.ok(1857389925), StringTable.ok(1857412741));
                Translations.Add(StringTable.ok(1857389715), StringTable.ok(1857412854));
                Translations.Add(StringTable.ok(1857389744), StringTable.ok(1857412643));
                Translations.Add(StringTable.ok(1857415533), StringTable.ok(1857411466));
                Translations.Add(StringTable.ok(1857389781), StringTable.ok(1857411387));
                Translations.Add(StringTable.ok(1857389773), StringTable.ok(1857411432));
                Translations.Add(StringTable.ok(1857415204), StringTable.ok(1857411249));
                Translations.Add(StringTable.ok(1857416069), StringTable.ok(1857411084));
                Translations.Add(StringTable.ok(1857389471), StringTable.ok(1857411161));
                Translations.Add(StringTable.ok(1857389502), StringTable.ok(1857411980));
                Translations.Add(StringTable.ok(1857389092), StringTable.ok(1857408600));
                // Value id 1857411802 is shared with keys 1857400555 and 1857406532 in this block,
                // mirroring the first block.
                Translations.Add(StringTable.ok(1857389141), StringTable.ok(1857411802));
                Translations.Add(StringTable.ok(1857390552), StringTable.ok(1857411829));
                Translations.Add(StringTable.ok(1857390577), StringTable.ok(1857411622));
                Translations.Add(StringTable.ok(1857390568), StringTable.ok(1857365033));
                Translations.Add(StringTable.ok(1857418383), StringTable.ok(1857365781));
                Translations.Add(StringTable.ok(1857418436), StringTable.ok(1857365806));
                Translations.Add(StringTable.ok(1857418246), StringTable.ok(1857365869));
                Translations.Add(StringTable.ok(1857418330), StringTable.ok(1857365688));
                // Same value id as in the other three blocks.
                Translations.Add(StringTable.ok(1857419226), StringTable.ok(1857419258));
                Translations.Add(StringTable.ok(1857419245), StringTable.ok(1857364383));
                Translations.Add(StringTable.ok(1857419048), StringTable.ok(1857364418));
                Translations.Add(StringTable.ok(1857418980), StringTable.ok(1857363971));
                Translations.Add(StringTable.ok(1857417607), StringTable.ok(1857364742));
                Translations.Add(StringTable.ok(1857417499), StringTable.ok(1857364669));
                Translations.Add(StringTable.ok(1857417581), StringTable.ok(1857364488));
                Translations.Add(StringTable.ok(1857417431), StringTable.ok(1857367477));
                Translations.Add(StringTable.ok(1857417220), StringTable.ok(1857367520));
                Translations.Add(StringTable.ok(1857417341), StringTable.ok(1857367401));
                Translations.Add(StringTable.ok(1857418146), StringTable.ok(1857367060));
                Translations.Add(StringTable.ok(1857418237), StringTable.ok(1857367127));
                Translations.Add(StringTable.ok(1857418072), StringTable.ok(1857367976));
                Translations.Add(StringTable.ok(1857417973), StringTable.ok(1857367771));
                Translations.Add(StringTable.ok(1857417791), StringTable.ok(1857367606));
                Translations.Add(StringTable.ok(1857404860), StringTable.ok(1857366397));
                Translations.Add(StringTable.ok(1857402435), StringTable.ok(1857366174));
                Translations.Add(StringTable.ok(1857401242), StringTable.ok(1857366193));
                Translations.Add(StringTable.ok(1857401299), StringTable.ok(1857366178));
                Translations.Add(StringTable.ok(1857401324), StringTable.ok(1857366215));
                Translations.Add(StringTable.ok(1857402379), StringTable.ok(1857366256));
                Translations.Add(StringTable.ok(1857402404), StringTable.ok(1857366975));
                Translations.Add(StringTable.ok(1857402727), StringTable.ok(1857366998));
                Translations.Add(StringTable.ok(1857402523), StringTable.ok(1857367017));
                Translations.Add(StringTable.ok(1857402469), StringTable.ok(1857366664));
                Translations.Add(StringTable.ok(1857401277), StringTable.ok(1857366697));
                Translations.Add(StringTable.ok(1857401288), StringTable.ok(1857366720));
                Translations.Add(StringTable.ok(1857401094), StringTable.ok(1857366755));
                Translations.Add(StringTable.ok(1857404279), StringTable.ok(1857366542));
                Translations.Add(StringTable.ok(1857404037), StringTable.ok(1857366561));
                Translations.Add(StringTable.ok(1857389342), StringTable.ok(1857366610));
                Translations.Add(StringTable.ok(1857421211), StringTable.ok(1857366627));
                Translations.Add(StringTable.ok(1857421233), StringTable.ok(1857369488));
                Translations.Add(StringTable.ok(1857421225), StringTable.ok(1857369475));
                Translations.Add(StringTable.ok(1857421261), StringTable.ok(1857369522));
                Translations.Add(StringTable.ok(1857421280), StringTable.ok(1857369519));
                Translations.Add(StringTable.ok(1857421062), StringTable.ok(1857369564));
                Translations.Add(StringTable.ok(1857421094), StringTable.ok(1857369539));
                Translations.Add(StringTable.ok(1857421122), StringTable.ok(1857369596));
                // Start of the four entries whose value ids are common to all blocks.
                Translations.Add(StringTable.ok(1857421161), StringTable.ok(1857420952));
                Translations.Add(StringTable.ok(1857420928), StringTable.ok(1857399870));
                Translations.Add(StringTable.ok(1857420978), StringTable.ok(1857403229));
                Translations.Add(StringTable.ok(1857420974), StringTable.ok(1857403205));
                Translations.Add(StringTable.ok(1857388905), StringTable.ok(1857369579));
                Translations.Add(StringTable.ok(1857388903), StringTable.ok(1857369350));
                Translations.Add(StringTable.ok(1857421055), StringTable.ok(1857369407));
                Translations.Add(StringTable.ok(1857420813), StringTable.ok(1857369416));
                // Its value id is reused for key 1857400574 eight lines down. None of the other
                // three blocks pairs these two keys.
                Translations.Add(StringTable.ok(1857420883), StringTable.ok(1857369229));
                Translations.Add(StringTable.ok(1857420921), StringTable.ok(1857369266));
                Translations.Add(StringTable.ok(1857419697), StringTable.ok(1857369307));
                Translations.Add(StringTable.ok(1857419727), StringTable.ok(1857369316));
                Translations.Add(StringTable.ok(1857419539), StringTable.ok(1857369147));
                Translations.Add(StringTable.ok(1857419566), StringTable.ok(1857369212));
                Translations.Add(StringTable.ok(1857419631), StringTable.ok(1857370071));
                Translations.Add(StringTable.ok(1857419486), StringTable.ok(1857369868));
                Translations.Add(StringTable.ok(1857400574), StringTable.ok(1857369229));
                Translations.Add(StringTable.ok(1857400555), StringTable.ok(1857411802));
                Translations.Add(StringTable.ok(1857400325), StringTable.ok(1857369975));
                Translations.Add(StringTable.ok(1857400380), StringTable.ok(1857369732));
                Translations.Add(StringTable.ok(1857398972), StringTable.ok(1857369823));
                Translations.Add(StringTable.ok(1857398953), StringTable.ok(1857369850));
                Translations.Add(StringTable.ok(1857398979), StringTable.ok(1857369639));
                Translations.Add(StringTable.ok(1857399702), StringTable.ok(1857369674));
                Translations.Add(StringTable.ok(1857399688), StringTable.ok(1857368503));
                Translations.Add(StringTable.ok(1857399612), StringTable.ok(1857368530));
                Translations.Add(StringTable.ok(1857399629), StringTable.ok(1857368423));
                Translations.Add(StringTable.ok(1857399653), StringTable.ok(1857368318));
                Translations.Add(StringTable.ok(1857399434), StringTable.ok(1857368165));
                Translations.Add(StringTable.ok(1857399469), StringTable.ok(1857369036));
                Translations.Add(StringTable.ok(1857399491), StringTable.ok(1857368951));
                Translations.Add(StringTable.ok(1857400395), StringTable.ok(1857368822));
                Translations.Add(StringTable.ok(1857400406), StringTable.ok(1857368813));
                Translations.Add(StringTable.ok(1857399187), StringTable.ok(1857368632));
                Translations.Add(StringTable.ok(1857399221), StringTable.ok(1857368679));
                Translations.Add(StringTable.ok(1857399203), StringTable.ok(1857371536));
                Translations.Add(StringTable.ok(1857399233), StringTable.ok(1857371553));
                Translations.Add(StringTable.ok(1857399283), StringTable.ok(1857371454));
                Translations.Add(StringTable.ok(1857399399), StringTable.ok(1857371143));
                Translations.Add(StringTable.ok(1857402244), StringTable.ok(1857371200));
                Translations.Add(StringTable.ok(1857402276), StringTable.ok(1857372075));
                Translations.Add(StringTable.ok(1857402308), StringTable.ok(1857371964));
                Translations.Add(StringTable.ok(1857402120), StringTable.ok(1857371971));
                Translations.Add(StringTable.ok(1857402339), StringTable.ok(1857371818));
                Translations.Add(StringTable.ok(1857402239), StringTable.ok(1857371679));
                Translations.Add(StringTable.ok(1857401989), StringTable.ok(1857370518));
                Translations.Add(StringTable.ok(1857402042), StringTable.ok(1857370397));
                Translations.Add(StringTable.ok(1857402158), StringTable.ok(1857370266));
                Translations.Add(StringTable.ok(1857401914), StringTable.ok(1857370129));
                Translations.Add(StringTable.ok(1857401377), StringTable.ok(1857370902));
                Translations.Add(StringTable.ok(1857401420), StringTable.ok(1857370929));
                Translations.Add(StringTable.ok(1857401454), StringTable.ok(1857371006));
                Translations.Add(StringTable.ok(1857404190), StringTable.ok(1857370811));
                Translations.Add(StringTable.ok(1857404214), StringTable.ok(1857370718));
                Translations.Add(StringTable.ok(1857406699), StringTable.ok(1857357277));
                Translations.Add(StringTable.ok(1857406472), StringTable.ok(1857357302));
                Translations.Add(StringTable.ok(1857406504), StringTable.ok(1857408600));
                Translations.Add(StringTable.ok(1857406532), StringTable.ok(1857411802));
                Translations.Add(StringTable.ok(1857406582), StringTable.ok(1857357077));
                Translations.Add(StringTable.ok(1857405324), StringTable.ok(1857357106));
                // Closing key of the block, matching the first block's last line.
                Translations.Add(StringTable.ok(1857405402), StringTable.ok(1857357137));
                // Returns early for the same reason as the first block.
                return;
            }

            // This code equals the value of the fourth Languages entry.
            if (language == StringTable.ok(1857392065))
            {
                // Again the first block's keys and order. A few entries here reuse value ids from
                // the first block; those keys show the same text as in that language.
                Translations.Add(StringTable.ok(1857394809), StringTable.ok(1857357178));
                Translations.Add(StringTable.ok(1857395685), StringTable.ok(1857356927));
                Translations.Add(StringTable.ok(1857395542), StringTable.ok(1857357732));
                Translations.Add(StringTable.ok(1857395428), StringTable.ok(1857357312));
                Translations.Add(StringTable.ok(1857395238), StringTable.ok(1857357391));
                Translations.Add(StringTable.ok(1857414640), StringTable.ok(1857356128));
                Translations.Add(StringTable.ok(1857414450), StringTable.ok(1857355949));
                Translations.Add(StringTable.ok(1857414346), StringTable.ok(1857356758));
                Translations.Add(StringTable.ok(1857414204), StringTable.ok(1857356545));
                Translations.Add(StringTable.ok(1857414268), StringTable.ok(1857356634));
                Translations.Add(StringTable.ok(1857390493), StringTable.ok(1857359314));
                // The fallback block passes this same value id for key 1857390181.
                Translations.Add(StringTable.ok(1857390181), StringTable.ok(1857359345));
                Translations.Add(StringTable.ok(1857414992), StringTable.ok(1857359354));
                // Value id 1857359131 is shared with keys 1857389092 and 1857406504 further down,
                // the same three-key grouping as in the other blocks.
                Translations.Add(StringTable.ok(1857415012), StringTable.ok(1857359131));
                Translations.Add(StringTable.ok(1857400423), StringTable.ok(1857359154));
                Translations.Add(StringTable.ok(1857388917), StringTable.ok(1857359145));
                Translations.Add(StringTable.ok(1857388678), StringTable.ok(1857359224));
                Translations.Add(StringTable.ok(1857389596), StringTable.ok(1857359097));
                Translations.Add(StringTable.ok(1857403806), StringTable.ok(1857359082));
                Translations.Add(StringTable.ok(1857403003), StringTable.ok(1857359740));
                Translations.Add(StringTable.ok(1857390281), StringTable.ok(1857359495));
                Translations.Add(StringTable.ok(1857390330), StringTable.ok(1857359578));
                Translations.Add(StringTable.ok(1857389796), StringTable.ok(1857359389));
                Translations.Add(StringTable.ok(1857390290), StringTable.ok(1857359398));
                Translations.Add(StringTable.ok(1857389356), StringTable.ok(1857359431));
                Translations.Add(StringTable.ok(1857389227), StringTable.ok(1857359470));
                Translations.Add(StringTable.ok(1857389232), StringTable.ok(1857358265));
                Translations.Add(StringTable.ok(1857389571), StringTable.ok(1857358320));
                Translations.Add(StringTable.ok(1857389605), StringTable.ok(1857358175));
                Translations.Add(StringTable.ok(1857389654), StringTable.ok(1857358012));
                Translations.Add(StringTable.ok(1857389644), StringTable.ok(1857358065));
                Translations.Add(StringTable.ok(1857389671), StringTable.ok(1857357886));
                Translations.Add(StringTable.ok(1857413204), StringTable.ok(1857357899));
                Translations.Add(StringTable.ok(1857413241), StringTable.ok(1857358736));
                // Shares value id 1857358675 with the entry two lines below, following the pairing
                // kept in every block.
                Translations.Add(StringTable.ok(1857414093), StringTable.ok(1857358675));
                Translations.Add(StringTable.ok(1857413889), StringTable.ok(1857358484));
                Translations.Add(StringTable.ok(1857413998), StringTable.ok(1857358675));
                Translations.Add(StringTable.ok(1857413765), StringTable.ok(1857358409));
                Translations.Add(StringTable.ok(1857416609), StringTable.ok(1857360912));
                Translations.Add(StringTable.ok(1857389189), StringTable.ok(1857360929));
                Translations.Add(StringTable.ok(1857389408), StringTable.ok(1857361562));
                Translations.Add(StringTable.ok(1857389425), StringTable.ok(1857361625));
                Translations.Add(StringTable.ok(1857389400), StringTable.ok(1857360292));
                Translations.Add(StringTable.ok(1857390171), StringTable.ok(1857360333));
                Translations.Add(StringTable.ok(1857390442), StringTable.ok(1857360184));
                Translations.Add(StringTable.ok(1857390222), StringTable.ok(1857360019));
                Translations.Add(StringTable.ok(1857389006), StringTable.ok(1857359914));
                Translations.Add(StringTable.ok(1857388822), StringTable.ok(1857359995));
                Translations.Add(StringTable.ok(1857390109), StringTable.ok(1857360516));
                Translations.Add(StringTable.ok(1857390141), StringTable.ok(1857360599));
                Translations.Add(StringTable.ok(1857389290), StringTable.ok(1857360480));
                Translations.Add(StringTable.ok(1857389261), StringTable.ok(1857363325));
                // The fallback block uses this same value id for key 1857416770.
                Translations.Add(StringTable.ok(1857416770), StringTable.ok(1857363152));
                Translations.Add(StringTable.ok(1857403086), StringTable.ok(1857363142));
                Translations.Add(StringTable.ok(1857390472), StringTable.ok(1857362951));
                Translations.Add(StringTable.ok(1857390527), StringTable.ok(1857362994));
                Translations.Add(StringTable.ok(1857389895), StringTable.ok(1857362987));
                Translations.Add(StringTable.ok(1857399714), StringTable.ok(1857363058));
                Translations.Add(StringTable.ok(1857389941), StringTable.ok(1857363843));
                Translations.Add(StringTable.ok(1857389925), StringTable.ok(1857363924));
                Translations.Add(StringTable.ok(1857389715), StringTable.ok(1857363761));
                Translations.Add(StringTable.ok(1857389744), StringTable.ok(1857363834));
                Translations.Add(StringTable.ok(1857415533), StringTable.ok(1857363659));
                Translations.Add(StringTable.ok(1857389781), StringTable.ok(1857363546));
                Translations.Add(StringTable.ok(1857389773), StringTable.ok(1857362387));
                Translations.Add(StringTable.ok(1857415204), StringTable.ok(1857362430));
                Translations.Add(StringTable.ok(1857416069), StringTable.ok(1857362289));
                Translations.Add(StringTable.ok(1857389471), StringTable.ok(1857362058));
                Translations.Add(StringTable.ok(1857389502), StringTable.ok(1857362131));
                Translations.Add(StringTable.ok(1857389092), StringTable.ok(1857359131));
                // Value id 1857362924 is shared with keys 1857400555 and 1857406532, as in the
                // first two blocks.
                Translations.Add(StringTable.ok(1857389141), StringTable.ok(1857362924));
                Translations.Add(StringTable.ok(1857390552), StringTable.ok(1857362713));
                Translations.Add(StringTable.ok(1857390577), StringTable.ok(1857362760));
                Translations.Add(StringTable.ok(1857390568), StringTable.ok(1857381672));
                Translations.Add(StringTable.ok(1857418383), StringTable.ok(1857381436));
                Translations.Add(StringTable.ok(1857418436), StringTable.ok(1857381497));
                Translations.Add(StringTable.ok(1857418246), StringTable.ok(1857382310));
                Translations.Add(StringTable.ok(1857418330), StringTable.ok(1857382369));
                // Same value id as in the other three blocks.
                Translations.Add(StringTable.ok(1857419226), StringTable.ok(1857419258));
                Translations.Add(StringTable.ok(1857419245), StringTable.ok(1857381948));
                Translations.Add(StringTable.ok(1857419048), StringTable.ok(1857380739));
                Translations.Add(StringTable.ok(1857418980), StringTable.ok(1857380555));
                Translations.Add(StringTable.ok(1857417607), StringTable.ok(1857381324));
                Translations.Add(StringTable.ok(1857417499), StringTable.ok(1857381037));
                Translations.Add(StringTable.ok(1857417581), StringTable.ok(1857380964));
                Translations.Add(StringTable.ok(1857417431), StringTable.ok(1857383711));
                Translations.Add(StringTable.ok(1857417220), StringTable.ok(1857383784));
                Translations.Add(StringTable.ok(1857417341), StringTable.ok(1857383513));
                Translations.Add(StringTable.ok(1857418146), StringTable.ok(1857384422));
                Translations.Add(StringTable.ok(1857418237), StringTable.ok(1857384271));
                Translations.Add(StringTable.ok(1857418072), StringTable.ok(1857384184));
                Translations.Add(StringTable.ok(1857417973), StringTable.ok(1857382884));
                Translations.Add(StringTable.ok(1857417791), StringTable.ok(1857382769));
                // Its value id is reused for key 1857398979 further down, matching the pairing in
                // the first block.
                Translations.Add(StringTable.ok(1857404860), StringTable.ok(1857382496));
                // Same value id as the first block and the fallback for key 1857402435.
                Translations.Add(StringTable.ok(1857402435), StringTable.ok(1857420768));
                Translations.Add(StringTable.ok(1857401242), StringTable.ok(1857383299));
                Translations.Add(StringTable.ok(1857401299), StringTable.ok(1857383332));
                Translations.Add(StringTable.ok(1857401324), StringTable.ok(1857383367));
                Translations.Add(StringTable.ok(1857402379), StringTable.ok(1857383398));
                Translations.Add(StringTable.ok(1857402404), StringTable.ok(1857383123));
                Translations.Add(StringTable.ok(1857402727), StringTable.ok(1857383112));
                Translations.Add(StringTable.ok(1857402523), StringTable.ok(1857382925));
                Translations.Add(StringTable.ok(1857402469), StringTable.ok(1857385894));
                Translations.Add(StringTable.ok(1857401277), StringTable.ok(1857385935));
                Translations.Add(StringTable.ok(1857401288), StringTable.ok(1857385746));
                Translations.Add(StringTable.ok(1857401094), StringTable.ok(1857385775));
                Translations.Add(StringTable.ok(1857404279), StringTable.ok(1857385806));
                Translations.Add(StringTable.ok(1857404037), StringTable.ok(1857385825));
                Translations.Add(StringTable.ok(1857389342), StringTable.ok(1857385616));
                Translations.Add(StringTable.ok(1857421211), StringTable.ok(1857385661));
                Translations.Add(StringTable.ok(1857421233), StringTable.ok(1857385644));
                Translations.Add(StringTable.ok(1857421225), StringTable.ok(1857385693));
                Translations.Add(StringTable.ok(1857421261), StringTable.ok(1857385676));
                Translations.Add(StringTable.ok(1857421280), StringTable.ok(1857385709));
                Translations.Add(StringTable.ok(1857421062), StringTable.ok(1857385490));
                Translations.Add(StringTable.ok(1857421094), StringTable.ok(1857385473));
                Translations.Add(StringTable.ok(1857421122), StringTable.ok(1857385520));
                // Start of the four entries whose value ids are common to all blocks.
                Translations.Add(StringTable.ok(1857421161), StringTable.ok(1857420952));
                Translations.Add(StringTable.ok(1857420928), StringTable.ok(1857399870));
                Translations.Add(StringTable.ok(1857420978), StringTable.ok(1857403229));
                Translations.Add(StringTable.ok(1857420974), StringTable.ok(1857403205));
                Translations.Add(StringTable.ok(1857388905), StringTable.ok(1857385553));
                Translations.Add(StringTable.ok(1857388903), StringTable.ok(1857385542));
                Translations.Add(StringTable.ok(1857421055), StringTable.ok(1857385597));
                Translations.Add(StringTable.ok(1857420813), StringTable.ok(1857386382));
                Translations.Add(StringTable.ok(1857420883), StringTable.ok(1857386459));
                Translations.Add(StringTable.ok(1857420921), StringTable.ok(1857386486));
                Translations.Add(StringTable.ok(1857419697), StringTable.ok(1857386293));
                Translations.Add(StringTable.ok(1857419727), StringTable.ok(1857386330));
                // Its value id is reused for key 1857399399 further down, as in the first block
                // and the fallback.
                Translations.Add(StringTable.ok(1857419539), StringTable.ok(1857386135));
                Translations.Add(StringTable.ok(1857419566), StringTable.ok(1857386204));
                Translations.Add(StringTable.ok(1857419631), StringTable.ok(1857386033));
                Translations.Add(StringTable.ok(1857419486), StringTable.ok(1857386104));
                Translations.Add(StringTable.ok(1857400574), StringTable.ok(1857384877));
                Translations.Add(StringTable.ok(1857400555), StringTable.ok(1857362924));
                Translations.Add(StringTable.ok(1857400325), StringTable.ok(1857384920));
                Translations.Add(StringTable.ok(1857400380), StringTable.ok(1857384735));
                // Same value id as the first block and the fallback for key 1857398972.
                Translations.Add(StringTable.ok(1857398972), StringTable.ok(1857419307));
                // The fallback block uses this same value id for key 1857398953.
                Translations.Add(StringTable.ok(1857398953), StringTable.ok(1857384784));
                Translations.Add(StringTable.ok(1857398979), StringTable.ok(1857382496));
                Translations.Add(StringTable.ok(1857399702), StringTable.ok(1857384828));
                Translations.Add(StringTable.ok(1857399688), StringTable.ok(1857384617));
                Translations.Add(StringTable.ok(1857399612), StringTable.ok(1857384678));
                Translations.Add(StringTable.ok(1857399629), StringTable.ok(1857385381));
                Translations.Add(StringTable.ok(1857399653), StringTable.ok(1857385274));
                Translations.Add(StringTable.ok(1857399434), StringTable.ok(1857385153));
                Translations.Add(StringTable.ok(1857399469), StringTable.ok(1857385040));
                Translations.Add(StringTable.ok(1857399491), StringTable.ok(1857387991));
                Translations.Add(StringTable.ok(1857400395), StringTable.ok(1857387808));
                Translations.Add(StringTable.ok(1857400406), StringTable.ok(1857387845));
                Translations.Add(StringTable.ok(1857399187), StringTable.ok(1857387678));
                Translations.Add(StringTable.ok(1857399221), StringTable.ok(1857387689));
                Translations.Add(StringTable.ok(1857399203), StringTable.ok(1857387716));
                Translations.Add(StringTable.ok(1857399233), StringTable.ok(1857387759));
                Translations.Add(StringTable.ok(1857399283), StringTable.ok(1857388472));
                Translations.Add(StringTable.ok(1857399399), StringTable.ok(1857386135));
                Translations.Add(StringTable.ok(1857402244), StringTable.ok(1857388255));
                Translations.Add(StringTable.ok(1857402276), StringTable.ok(1857388112));
                Translations.Add(StringTable.ok(1857402308), StringTable.ok(1857386913));
                Translations.Add(StringTable.ok(1857402120), StringTable.ok(1857386998));
                Translations.Add(StringTable.ok(1857402339), StringTable.ok(1857386835));
                Translations.Add(StringTable.ok(1857402239), StringTable.ok(1857386630));
                Translations.Add(StringTable.ok(1857401989), StringTable.ok(1857386553));
                Translations.Add(StringTable.ok(1857402042), StringTable.ok(1857387468));
                Translations.Add(StringTable.ok(1857402158), StringTable.ok(1857387381));
                Translations.Add(StringTable.ok(1857401914), StringTable.ok(1857387246));
                Translations.Add(StringTable.ok(1857401377), StringTable.ok(1857373461));
                Translations.Add(StringTable.ok(1857401420), StringTable.ok(1857373490));
                Translations.Add(StringTable.ok(1857401454), StringTable.ok(1857373567));
                Translations.Add(StringTable.ok(1857404190), StringTable.ok(1857373370));
                Translations.Add(StringTable.ok(1857404214), StringTable.ok(1857373289));
                Translations.Add(StringTable.ok(1857406699), StringTable.ok(1857374202));
                Translations.Add(StringTable.ok(1857406472), StringTable.ok(1857373953));
                Translations.Add(StringTable.ok(1857406504), StringTable.ok(1857359131));
                Translations.Add(StringTable.ok(1857406532), StringTable.ok(1857362924));
                Translations.Add(StringTable.ok(1857406582), StringTable.ok(1857373984));
                Translations.Add(StringTable.ok(1857405324), StringTable.ok(1857374075));
                // Closing key of the block, matching the other blocks' last line.
                Translations.Add(StringTable.ok(1857405402), StringTable.ok(1857373876));
                // Returns early for the same reason as the first block.
                return;
            }

            // The fallback block runs for every code that matched none of the branches above. That
            // includes Initialize's default and any unknown code passed in directly.
            Translations.Add(StringTable.ok(1857394809), StringTable.ok(1857373891));
            // Keys follow the same ids and order as the three language blocks above. Unlike those
            // blocks, nothing runs after this section, so it needs no return.
            Translations.Add(StringTable.ok(1857395685), StringTable.ok(1857373782));
            Translations.Add(StringTable.ok(1857395542), StringTable.ok(1857373810));
            Translations.Add(StringTable.ok(1857395428), StringTable.ok(1857372446));
            Translations.Add(StringTable.ok(1857395238), StringTable.ok(1857372474));
            Translations.Add(StringTable.ok(1857414640), StringTable.ok(1857372377));
            Translations.Add(StringTable.ok(1857414450), StringTable.ok(1857372410));
            Translations.Add(StringTable.ok(1857414346), StringTable.ok(1857373083));
            Translations.Add(StringTable.ok(1857414204), StringTable.ok(1857373092));
            Translations.Add(StringTable.ok(1857414268), StringTable.ok(1857373145));
            Translations.Add(StringTable.ok(1857390493), StringTable.ok(1857373026));
            // Same value id as the third block for key 1857390181.
            Translations.Add(StringTable.ok(1857390181), StringTable.ok(1857359345));
            Translations.Add(StringTable.ok(1857414992), StringTable.ok(1857372816));
            // Value id 1857372802 is shared with keys 1857389092 and 1857406504 further down, the
            // same grouping as in the language blocks.
            Translations.Add(StringTable.ok(1857415012), StringTable.ok(1857372802));
            Translations.Add(StringTable.ok(1857400423), StringTable.ok(1857372851));
            Translations.Add(StringTable.ok(1857388917), StringTable.ok(1857372838));
            Translations.Add(StringTable.ok(1857388678), StringTable.ok(1857372892));
            Translations.Add(StringTable.ok(1857389596), StringTable.ok(1857372896));
            Translations.Add(StringTable.ok(1857403806), StringTable.ok(1857372695));
            Translations.Add(StringTable.ok(1857403003), StringTable.ok(1857375657));
            Translations.Add(StringTable.ok(1857390281), StringTable.ok(1857375706));
            Translations.Add(StringTable.ok(1857390330), StringTable.ok(1857375740));
            Translations.Add(StringTable.ok(1857389796), StringTable.ok(1857375510));
            Translations.Add(StringTable.ok(1857390290), StringTable.ok(1857375497));
            Translations.Add(StringTable.ok(1857389356), StringTable.ok(1857375546));
            Translations.Add(StringTable.ok(1857389227), StringTable.ok(1857375573));
            Translations.Add(StringTable.ok(1857389232), StringTable.ok(1857375564));
            Translations.Add(StringTable.ok(1857389571), StringTable.ok(1857375591));
            Translations.Add(StringTable.ok(1857389605), StringTable.ok(1857375368));
            Translations.Add(StringTable.ok(1857389654), StringTable.ok(1857375392));
            Translations.Add(StringTable.ok(1857389644), StringTable.ok(1857375429));
            Translations.Add(StringTable.ok(1857389671), StringTable.ok(1857375483));
            Translations.Add(StringTable.ok(1857413204), StringTable.ok(1857375248));
            Translations.Add(StringTable.ok(1857413241), StringTable.ok(1857375245));
            // Shares value id 1857375347 with the entry two lines below, like the matching pair in
            // the other blocks.
            Translations.Add(StringTable.ok(1857414093), StringTable.ok(1857375347));
            Translations.Add(StringTable.ok(1857413889), StringTable.ok(1857375336));
            Translations.Add(StringTable.ok(1857413998), StringTable.ok(1857375347));
            Translations.Add(StringTable.ok(1857413765), StringTable.ok(1857376192));
            Translations.Add(StringTable.ok(1857416609), StringTable.ok(1857375937));
            Translations.Add(StringTable.ok(1857389189), StringTable.ok(1857375986));
            Translations.Add(StringTable.ok(1857389408), StringTable.ok(1857374601));
            Translations.Add(StringTable.ok(1857389425), StringTable.ok(1857374636));
            Translations.Add(StringTable.ok(1857389400), StringTable.ok(1857374477));
            Translations.Add(StringTable.ok(1857390171), StringTable.ok(1857374524));
            Translations.Add(StringTable.ok(1857390442), StringTable.ok(1857374532));
            Translations.Add(StringTable.ok(1857390222), StringTable.ok(1857374566));
            Translations.Add(StringTable.ok(1857389006), StringTable.ok(1857374429));
            Translations.Add(StringTable.ok(1857388822), StringTable.ok(1857374452));
            Translations.Add(StringTable.ok(1857390109), StringTable.ok(1857374282));
            Translations.Add(StringTable.ok(1857390141), StringTable.ok(1857374316));
            Translations.Add(StringTable.ok(1857389290), StringTable.ok(1857375168));
            Translations.Add(StringTable.ok(1857389261), StringTable.ok(1857375071));
            // Same value id as the third block for key 1857416770.
            Translations.Add(StringTable.ok(1857416770), StringTable.ok(1857363152));
            Translations.Add(StringTable.ok(1857403086), StringTable.ok(1857375090));
            Translations.Add(StringTable.ok(1857390472), StringTable.ok(1857374869));
            Translations.Add(StringTable.ok(1857390527), StringTable.ok(1857374872));
            Translations.Add(StringTable.ok(1857389895), StringTable.ok(1857374901));
            Translations.Add(StringTable.ok(1857399714), StringTable.ok(1857374907));
            // Same value id as the first block for key 1857389941.
            Translations.Add(StringTable.ok(1857389941), StringTable.ok(1857415635));
            Translations.Add(StringTable.ok(1857389925), StringTable.ok(1857374892));
            Translations.Add(StringTable.ok(1857389715), StringTable.ok(1857374965));
            Translations.Add(StringTable.ok(1857389744), StringTable.ok(1857374727));
            Translations.Add(StringTable.ok(1857415533), StringTable.ok(1857374815));
            Translations.Add(StringTable.ok(1857389781), StringTable.ok(1857377694));
            Translations.Add(StringTable.ok(1857389773), StringTable.ok(1857377711));
            Translations.Add(StringTable.ok(1857415204), StringTable.ok(1857377752));
            Translations.Add(StringTable.ok(1857416069), StringTable.ok(1857377769));
            Translations.Add(StringTable.ok(1857389471), StringTable.ok(1857377548));
            Translations.Add(StringTable.ok(1857389502), StringTable.ok(1857377576));
            Translations.Add(StringTable.ok(1857389092), StringTable.ok(1857372802));
            // Shares value id 1857377515 with key 1857406532 near the end of this block. Key
            // 1857400555 gets id 1857379892 here instead.
            Translations.Add(StringTable.ok(1857389141), StringTable.ok(1857377515));
            Translations.Add(StringTable.ok(1857390552), StringTable.ok(1857377310));
            Translations.Add(StringTable.ok(1857390577), StringTable.ok(1857377343));
            Translations.Add(StringTable.ok(1857390568), StringTable.ok(1857378126));
            Translations.Add(StringTable.ok(1857418383), StringTable.ok(1857377996));
            Translations.Add(StringTable.ok(1857418436), StringTable.ok(1857378028));
            Translations.Add(StringTable.ok(1857418246), StringTable.ok(1857377805));
            Translations.Add(StringTable.ok(1857418330), StringTable.ok(1857377824));
            // Same value id as in the three language blocks.
            Translations.Add(StringTable.ok(1857419226), StringTable.ok(1857419258));
            Translations.Add(StringTable.ok(1857419245), StringTable.ok(1857376695));
            Translations.Add(StringTable.ok(1857419048), StringTable.ok(1857376728));
            Translations.Add(StringTable.ok(1857418980), StringTable.ok(1857376586));
            Translations.Add(StringTable.ok(1857417607), StringTable.ok(1857376460));
            Translations.Add(StringTable.ok(1857417499), StringTable.ok(1857376294));
            Translations.Add(StringTable.ok(1857417581), StringTable.ok(1857377170));
            Translations.Add(StringTable.ok(1857417431), StringTable.ok(1857377192));
            Translations.Add(StringTable.ok(1857417220), StringTable.ok(1857377257));
            Translations.Add(StringTable.ok(1857417341), StringTable.ok(1857377118));
            Translations.Add(StringTable.ok(1857418146), StringTable.ok(1857376918));
            Translations.Add(StringTable.ok(1857418237), StringTable.ok(1857376947));
            Translations.Add(StringTable.ok(1857418072), StringTable.ok(1857377002));
            Translations.Add(StringTable.ok(1857417973), StringTable.ok(1857379743));
            Translations.Add(StringTable.ok(1857417791), StringTable.ok(1857379804));
            // Its value id is reused for key 1857398979 further down, the same pairing as in the
            // first and third blocks.
            Translations.Add(StringTable.ok(1857404860), StringTable.ok(1857379691));
            // Same value id as the first and third blocks for key 1857402435.
            Translations.Add(StringTable.ok(1857402435), StringTable.ok(1857420768));
            // Same value id as the first block for key 1857401242.
            Translations.Add(StringTable.ok(1857401242), StringTable.ok(1857420566));
            Translations.Add(StringTable.ok(1857401299), StringTable.ok(1857379460));
            Translations.Add(StringTable.ok(1857401324), StringTable.ok(1857379465));
            Translations.Add(StringTable.ok(1857402379), StringTable.ok(1857379519));
            Translations.Add(StringTable.ok(1857402404), StringTable.ok(1857404646));
            Translations.Add(StringTable.ok(1857402727), StringTable.ok(1857379564));
            Translations.Add(StringTable.ok(1857402523), StringTable.ok(1857379332));
            Translations.Add(StringTable.ok(1857402469), StringTable.ok(1857379440));
            Translations.Add(StringTable.ok(1857401277), StringTable.ok(1857379436));
            Translations.Add(StringTable.ok(1857401288), StringTable.ok(1857380249));
            Translations.Add(StringTable.ok(1857401094), StringTable.ok(1857380232));
            Translations.Add(StringTable.ok(1857404279), StringTable.ok(1857380256));
            Translations.Add(StringTable.ok(1857404037), StringTable.ok(1857380307));
            Translations.Add(StringTable.ok(1857389342), StringTable.ok(1857380289));
            // Here and in the next three lines the key and the value come from the same table id,
            // so the stored text is looked up with the same id as the key itself.
            Translations.Add(StringTable.ok(1857421211), StringTable.ok(1857421211));
            Translations.Add(StringTable.ok(1857421233), StringTable.ok(1857421233));
            Translations.Add(StringTable.ok(1857421225), StringTable.ok(1857421225));
            Translations.Add(StringTable.ok(1857421261), StringTable.ok(1857421261));
            Translations.Add(StringTable.ok(1857421280), StringTable.ok(1857380348));
            Translations.Add(StringTable.ok(1857421062), StringTable.ok(1857380326));
            Translations.Add(StringTable.ok(1857421094), StringTable.ok(1857380331));
            Translations.Add(StringTable.ok(1857421122), StringTable.ok(1857380126));
            // Start of the four entries whose value ids match those in all three language blocks.
            Translations.Add(StringTable.ok(1857421161), StringTable.ok(1857420952));
            Translations.Add(StringTable.ok(1857420928), StringTable.ok(1857399870));
            Translations.Add(StringTable.ok(1857420978), StringTable.ok(1857403229));
            Translations.Add(StringTable.ok(1857420974), StringTable.ok(1857403205));
            // As with the four entries above, key and value are read from one table id.
            Translations.Add(StringTable.ok(1857388905), StringTable.ok(1857388905));
            Translations.Add(StringTable.ok(1857388903), StringTable.ok(1857380109));
            Translations.Add(StringTable.ok(1857421055), StringTable.ok(1857380144));
            Translations.Add(StringTable.ok(1857420813), StringTable.ok(1857380136));
            // Same value id as the first block for key 1857420883.
            Translations.Add(StringTable.ok(1857420883), StringTable.ok(1857420874));
            Translations.Add(StringTable.ok(1857420921), StringTable.ok(1857380164));
            Translations.Add(StringTable.ok(1857419697), StringTable.ok(1857380208));
            Translations.Add(StringTable.ok(1857419727), StringTable.ok(1857380201));
            // Its value id is reused for key 1857399399 further down, as in the first and third
            // blocks.
            Translations.Add(StringTable.ok(1857419539), StringTable.ok(1857379969));
            Translations.Add(StringTable.ok(1857419566), StringTable.ok(1857380000));
            Translations.Add(StringTable.ok(1857419631), StringTable.ok(1857380035));
            Translations.Add(StringTable.ok(1857419486), StringTable.ok(1857380078));
            // Same value id as the first block for key 1857400574.
            Translations.Add(StringTable.ok(1857400574), StringTable.ok(1857419288));
            // This value id differs from the one that keys 1857389141 and 1857406532 share in this
            // block.
            Translations.Add(StringTable.ok(1857400555), StringTable.ok(1857379892));
            Translations.Add(StringTable.ok(1857400325), StringTable.ok(1857379897));
            Translations.Add(StringTable.ok(1857400380), StringTable.ok(1857379883));
            // Same value id as the first and third blocks for key 1857398972.
            Translations.Add(StringTable.ok(1857398972), StringTable.ok(1857419307));
            // Same value id as the third block for key 1857398953.
            Translations.Add(StringTable.ok(1857398953), StringTable.ok(1857384784));
            Translations.Add(StringTable.ok(1857398979), StringTable.ok(1857379691));
            Translations.Add(StringTable.ok(1857399702), StringTable.ok(1857379908));
            Translations.Add(StringTable.ok(1857399688), StringTable.ok(1857379961));
            Translations.Add(StringTable.ok(1857399612), StringTable.ok(1857378706));
            Translations.Add(StringTable.ok(1857399629), StringTable.ok(1857378759));
            Translations.Add(StringTable.ok(1857399653), StringTable.ok(1857378581));
            Translations.Add(StringTable.ok(1857399434), StringTable.ok(1857378646));
            Translations.Add(StringTable.ok(1857399469), StringTable.ok(1857378668));
            Translations.Add(StringTable.ok(1857399491), StringTable.ok(1857378468));
            Translations.Add(StringTable.ok(1857400395), StringTable.ok(1857378545));
            Translations.Add(StringTable.ok(1857400406), StringTable.ok(1857378532));
            Translations.Add(StringTable.ok(1857399187), StringTable.ok(1857378320));
            Translations.Add(StringTable.ok(1857399221), StringTable.ok(1857378312));
            Translations.Add(StringTable.ok(1857399203), StringTable.ok(1857378361));
            Translations.Add(StringTable.ok(1857399233), StringTable.ok(1857378390));
            Translations.Add(StringTable.ok(1857399283), StringTable.ok(1857379231));
            Translations.Add(StringTable.ok(1857399399), StringTable.ok(1857379969));
            Translations.Add(StringTable.ok(1857402244), StringTable.ok(1857379306));
            Translations.Add(StringTable.ok(1857402276), StringTable.ok(1857379116));
            Translations.Add(StringTable.ok(1857402308), StringTable.ok(1857379169));
            Translations.Add(StringTable.ok(1857402120), StringTable.ok(1857378944));
            Translations.Add(StringTable.ok(1857402339), StringTable.ok(1857378991));
            Translations.Add(StringTable.ok(1857402239), StringTable.ok(1857379016));
            Translations.Add(StringTable.ok(1857401989), StringTable.ok(1857378840));
            Translations.Add(StringTable.ok(1857402042), StringTable.ok(1857378902));
            Translations.Add(StringTable.ok(1857402158), StringTable.ok(1857332625));
            Translations.Add(StringTable.ok(1857401914), StringTable.ok(1857332648));
            Translations.Add(StringTable.ok(1857401377), StringTable.ok(1857332536));
            Translations.Add(StringTable.ok(1857401420), StringTable.ok(1857332522));
            Translations.Add(StringTable.ok(1857401454), StringTable.ok(1857332596));
            Translations.Add(StringTable.ok(1857404190), StringTable.ok(1857332368));
            Translations.Add(StringTable.ok(1857404214), StringTable.ok(1857332440));
            Translations.Add(StringTable.ok(1857406699), StringTable.ok(1857332247));
            Translations.Add(StringTable.ok(1857406472), StringTable.ok(1857332229));
            // Completes the three-key grouping under value id 1857372802.
            Translations.Add(StringTable.ok(1857406504), StringTable.ok(1857372802));
            Translations.Add(StringTable.ok(1857406532), StringTable.ok(1857377515));
            Translations.Add(StringTable.ok(1857406582), StringTable.ok(1857332235));
            Translations.Add(StringTable.ok(1857405324), StringTable.ok(1857332265));
            // Last entry of the fallback and the last statement of the method. Control then
            // returns with the shared entries plus this block in Translations.
            Translations.Add(StringTable.ok(1857405402), StringTable.ok(1857332301));
        }
    }

    /// <summary>
    /// Looks the key up in Translations. On a hit, each argument replaces a placeholder built from
    /// a fixed prefix and the argument's 1-based position, in argument order. On a miss it returns
    /// the key between two marker strings and ignores args, so an unknown or not-yet-loaded key
    /// stays visible in the output instead of raising. A null key makes Dictionary.ContainsKey
    /// throw ArgumentNullException.
    /// </summary>
    public static String Translate(String key, String[] args)
    {
        // False before Initialize has run, and for any key that neither the shared entries nor the
        // selected block added, for example when the excluded code skipped the language blocks.
        if (Translations.ContainsKey(key))
        {
            // Reads the stored text into a local, so the replacements below work on a new string
            // and leave the entry in Translations unchanged.
            String text = Translations[key];
            // A null args returns the stored text as is, placeholders included. An empty array
            // does the same, because the loop body does not run.
            if (args != null)
            {
                // Numbering starts at 1, so the first argument fills the placeholder ending in 1
                // and the second the one ending in 2.
                int index = 1;
                foreach (String arg in args)
                {
                    // Example: with args {"x", "y"} this first replaces prefix+"1" by "x" and then
                    // prefix+"2" by "y". String.Replace swaps every occurrence with an ordinal
                    // match, so a placeholder written twice gets the same argument twice. A null
                    // argument removes the placeholder, and placeholders beyond the argument count
                    // stay in the text.
                    text = text.Replace(StringTable.ok(1857390250) + index.ToString(), arg);
                    // Advances the position in step with the argument, so position and array order
                    // always agree.
                    index++;
                }
            }
            // Returned even when some placeholders had no matching argument.
            return text;
        }
        // Miss path. With Translations still empty, every call ends here, so a screen full of
        // wrapped keys points to Translate running before Initialize or to a key missing from the
        // loaded block.
        return StringTable.ok(1857332347) + key + StringTable.ok(1857332323);
    }

    /// <summary>
    /// Copies the Languages keys, which are the language names, into a new list in the dictionary's
    /// enumeration order. That is the order IndexOfLanguage and GetLanguageAt count in, so list
    /// positions line up with their results. Callers can change the list without affecting
    /// Languages. Before Initialize the list is empty.
    /// </summary>
    public static List<String> GetLanguageNames()
    {
        List<String> names = new List<String>();

        // Walks the same key sequence as the two methods below. That shared walk is what lets an
        // index from one be used with the others while Languages is unchanged.
        foreach (String name in Languages.Keys)
        {
            // Names only; codes are available through GetLanguageAt with asName set to false.
            names.Add(name);
        }

        // A new list is returned on each call, so holding on to one does not reflect later changes
        // to Languages.
        return names;
    }

    /// <summary>
    /// Returns the position of a language given either its code or its name, counting through
    /// Languages.Keys in the order GetLanguageNames lists them. Returns -1 when nothing matches,
    /// which includes a null argument, a code that is not listed and any call before Initialize
    /// fills Languages.
    /// </summary>
    public static int IndexOfLanguage(String language)
    {
        // Counts positions from 0, the same base GetLanguageAt expects.
        Int32 index = 0;
        foreach (String name in Languages.Keys)
        {
            // Both the value and the key are tested, so a code and its name give the same index.
            // Example: with entries N1→c1 then N2→c2, passing c2 or N2 returns 1, while an unknown
            // string returns -1. The comparison is ordinal and case-sensitive.
            if (Languages[name] == language || language == name)
            {
                // Returns on the first match, so the earliest position wins if a string were to
                // equal both a name and a later code.
                return index;
            }
            // Incremented only after a miss, so the returned value is the zero-based position of
            // the matching entry.
            index++;
        }
        // -1 signals no match. It is outside the positions GetLanguageAt accepts, so passing it
        // straight on yields String.Empty there.
        return -1;
    }

    /// <summary>
    /// Inverse of IndexOfLanguage. It walks the keys to the given position and returns the name
    /// when asName is true, the code otherwise. Positions below 0 or at or past the entry count
    /// fall through and return String.Empty, so callers can test for that instead of catching an
    /// exception.
    /// </summary>
    public static String GetLanguageAt(Int32 position, Boolean asName)
    {
        // Zero-based counter matching the positions IndexOfLanguage returns and the order of
        // GetLanguageNames.
        Int32 index = 0;

        foreach (String name in Languages.Keys)
        {
            // A negative position never equals the counter, which starts at 0 and only grows, so
            // it always reaches the empty result.
            if (index == position)
            {
                // Chooses between the two forms stored in one entry. With the four entries from
                // Initialize, position 0 yields the first name or the code that equals the
                // default.
                if (asName)
                {
                    // The name is the dictionary key, the same string GetLanguageNames lists at
                    // this position.
                    return name;
                }
                // The key was just read from Keys, so the indexer finds it without a
                // KeyNotFoundException. The result is the code that LoadTranslations and the saved
                // setting compare against.
                return Languages[name];
            }
            // Moves on to the next entry when the position has not been reached yet.
            index++;
        }

        // Reached for positions outside 0 to Count-1. With the four entries Initialize adds, that
        // means any position above 3 or below 0, and any position at all before Initialize has
        // run.
        return String.Empty;
    }
}
