using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The static API reaches instance state only through I, because StartCoroutine and StopCoroutine
/// need a live MonoBehaviour. The lookup tables are pure static switches that build fresh arrays on
/// every call, so callers may keep or change what they get back without affecting later lookups.
/// </summary>
public class MissionsDialogs : MonoBehaviour
{
    /// <summary>
    /// Root folder of the voice resources. AudPath joins it with the language folder and the
    /// separator pieces below. The paths written out in GetDialogAudio are complete literals and do
    /// not read these fields, so editing them does not move any clip those tables load.
    /// </summary>
    private static string pthSRoot = "Missions/MissionSounds";

    /// <summary>
    /// Language folder pieces. langSuf picks one of them each time it is read, so the choice
    /// follows StaticData.RUL at call time rather than when the class is first used.
    /// </summary>
    private static string pthSEn = "/ENG";
    private static string pthSRu = "/RUS";

    /// <summary>
    /// Separators placed in front of the one-based mission, dialog and subtitle numbers in AudPath,
    /// in that fixed order.
    /// </summary>
    private static string pthSMis = "_M";
    private static string pthSDia = "_D";
    private static string pthSSub = "_S";

    //Если что-то где-то сломается, то виноваты массивы =)
    public static int[] DinM = {11, 11, 22};

    public int M = 0, D = 0, S = 0;//Mission, Dialog, Subs

    private static MissionsDialogs m_I;

    /// <summary>
    /// Handle of the running DialogControl coroutine. PLayDialogControl stops it before starting a
    /// new one, so a stopped sequence never reaches its callback.
    /// </summary>
    private Coroutine cor;

    /// <summary>
    /// Id of the AudioSource borrowed from AudioController, starting at -1. It is passed by ref to
    /// the register and unregister calls, which share it between DialogControl and OnDisable.
    /// </summary>
    private int idAS = -1;

    /// <summary>
    /// Speaker name constants come in pairs, one per language. GetDialog prefixes each subtitle
    /// with the pair member for the active branch plus ": ", so renaming a speaker means changing
    /// both constants of the pair.
    /// </summary>
    private const string z_EN = "Sam";
    private const string z_RU = "Сэм";

    private const string jake_EN = "Michael";
    private const string jake_RU = "Майкл";

    private const string tommy_EN = "Jimmy";
    private const string tommy_RU = "Джимми";

    private const string Z_EN = "SAM";
    private const string Z_RU = "СЭМ";

    /// <summary>
    /// Unlike the other names, this pair is also placed inside a sentence of mission 3 dialog 1,
    /// not only as a speaker prefix.
    /// </summary>
    private const string Mort_EN = "Alvares";
    private const string Mort_RU = "Альварес";

    /// <summary>
    /// Reads StaticData.RUL on every access: true gives the Russian folder piece, false gives the
    /// English one. There is no cached value, so a language switch takes effect on the next AudPath
    /// call.
    /// </summary>
    private static string langSuf
    {
        get
        {
            return StaticData.RUL ? pthSRu : pthSEn;
        }
    }

    /// <summary>
    /// Filled by InitNames when an instance wakes. The Russian field is set on every wake; the
    /// English one only when the language was English at that moment, so it may still be null if
    /// the game started in Russian.
    /// </summary>
    private static string Mort_a_RU;
    private static string Mort_a_EN;

    /// <summary>
    /// Converts zero-based indices into a one-based resource path. For m = 0, d = 2, s = 1 with
    /// English active the result is "Missions/MissionSounds" + "/ENG" + "_M1" + "_D3" + "_S2", that
    /// is "Missions/MissionSounds/ENG_M1_D3_S2". Negative indices still yield numbers, such as -1
    /// giving 0.
    /// </summary>
    private static string AudPath(int m, int d, int s)
    {
        return pthSRoot + langSuf + pthSMis + (m + 1) + pthSDia + (d + 1) + pthSSub + (s + 1);
    }

    /// <summary>
    /// Returns the subtitle lines of one dialog, each with text and a display time in seconds. The
    /// language branch is read on every call. Unknown missions or dialog numbers fall through to
    /// null, while some known dialogs return an empty array; PlayDialog treats null as "no such
    /// dialog" and still plays audio for an empty array.
    /// </summary>
    public static DialogViewer.RecordDialog[] GetDialog(int mission, int dialog)
    {
        // Both language branches must list the same mission and dialog numbers, and GetDialogAudio
        // must list the same pairs again; DinM holds the per-mission counts 11, 11 and 22 that
        // these switches match.
        if (StaticData.RUL)
        {
            // Mission indices are zero-based: 0, 1 and 2 are handled; any other value, including a
            // negative one, leaves the switch and returns null.
            switch (mission)
            {
                //mission 1
                case 0:
                    // Dialogs 0 to 10 here, eleven cases, the same count as DinM[0].
                    switch (dialog)
                    {
                        case 0:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Какого черта?! Кто поднял тревогу?!", 2.4f)
                            };
                        case 1:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(jake_RU + ": А я тебе говорил, что эти глушилки паленые, да и тип этот мутный!", 3.5f)
                            };
                        case 2:
                            // A dialog with several records shows them in array order;
                            // DialogViewer receives each record's time as that line's display
                            // duration, here 2.9 seconds and then 3.3 seconds.
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Давай сваливать! Больше мы собрать не успеем!", 2.9f),
                                new DialogViewer.RecordDialog(z_RU + ": Внизу на парковке стоит машина, на ней мы сможем выбраться!", 3.3f)
                            };
                        case 3:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Беги за мной!", 1f)
                            };
                        case 4:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Осторожно! Они за углом!", 1.8f)
                            };
                        case 5:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Копы! Пригнись!", 1.5f)
                            };
                        case 6:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": эээээээээ зараза! Прорывайся к пикапу, я догоню", 4.022f)
                            };
                        case 7:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(jake_RU + ": Я поведу, запрыгивай в кузов, будешь нас прикрывать", 3.4f)
                            };
                        case 8:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(jake_RU + ": Стреляй, стреляй по ним!", 1.611f)
                            };
                        case 9:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Получай, сволочь!", 1.8f),
                                new DialogViewer.RecordDialog(z_RU + ": ЮХУУУ! Как круто они разлетаются! Всегда мечтал взорвать тачку!", 5.804f)
                            };
                        case 10:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Я пойду подлечусь.", 2.5f)
                            };
                    }

                    // A dialog number beyond the cases above breaks out of both switches and
                    // reaches the final return null.
                    break;
                //mission 2
                case 1:
                    // Dialogs 0 to 10, eleven cases, matching DinM[1].
                    switch (dialog)
                    {
                        case 0:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Нужно встретиться, я тебя жду возле дома!", 2.74f),
                                new DialogViewer.RecordDialog(jake_RU + ": Скоро буду!", 1.45f),
                            };
                        case 1:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Я нашел этого человека. Поехали поговорим с ним.", 3.774f)
                            };
                        case 2:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Эй! Чувак, надо поговорить! Мне шепнули, что это твоих рук дело!!", 3.98f),
                                new DialogViewer.RecordDialog(tommy_RU + ": Это был не я! Меня подставили!", 3.506f)
                            };
                        // Dialogs 3 and 4 have no subtitles; GetDialogAudio still returns one clip
                        // for each, so PlayDialog plays voice with an empty subtitle list.
                        case 3:
                            return new DialogViewer.RecordDialog[0];
                        case 4:
                            return new DialogViewer.RecordDialog[0];
                        case 5:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(tommy_RU + ": Попробуй достань меня!", 2.082f)
                            };
                        case 6:
                            // Five lines here match the five clips GetDialogAudio returns for this
                            // dialog; the first and last times equal the float values passed to
                            // the Russian audio records for the same slots.
                            return new[]
                            {
                                new DialogViewer.RecordDialog(tommy_RU + ": Не убивайте меня, это не я", 5.551f),
                                new DialogViewer.RecordDialog(z_RU + ": А кто тогда?", 1.825f),
                                new DialogViewer.RecordDialog(tommy_RU + ": Если я скажу, то я не жилец!", 7.301f),
                                new DialogViewer.RecordDialog(z_RU + ": Ты и так не жилец! Считаю до трех", 3.641f),
                                new DialogViewer.RecordDialog(	tommy_RU + ": Хорошо! Это Мистер Альварес! Он владеет куском этого города!", 4.984f)
                            };
                        case 7:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": ДВА, ТРИ", 1.85f)
                            };
                        case 8:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(jake_RU + ": Ты чего творишь?!", 2.107f),
                                new DialogViewer.RecordDialog(z_RU + ": Я же говорил, что досчитаю до трех…", 1.952f)
                            };
                        // No subtitles, but the audio table returns one clip for this dialog.
                        case 9:
                            return new DialogViewer.RecordDialog[0];
                        case 10:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Забирай его тачку. Она ему уже не понадобится.", 3.784f)
                            };
                    }

                    break;
                //mission 3
                case 2:
                    // Dialogs 0 to 21, twenty-two cases, matching DinM[2].
                    switch (dialog)
                    {
                        case 0:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Ты же хочешь отомстить Мистеру Альваресу? Тогда езжай ко мне", 5.828f)
                            };
                        case 1:
                            // Eleven subtitle lines against seven clips in the audio table:
                            // PlayDialog hands text and audio off separately, so the counts need
                            // not match, and the subtitle pace comes only from the times written
                            // here.
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Гони в магазин одежды", 1.548f),
                                new DialogViewer.RecordDialog(jake_RU + ": Зачем нам туда?", 2.248f),
                                new DialogViewer.RecordDialog(z_RU + ": " + Mort_RU + " - мужик крутой,", 3.715f),
                                new DialogViewer.RecordDialog(z_RU + ": и к этому делу надо подходить с головой", 3.8f),
                                new DialogViewer.RecordDialog(z_RU + ": Едем мы за масками, чтобы лицо прикрыть.", 3.3f),
                                new DialogViewer.RecordDialog(z_RU + ": Парень с района сказал мне, что " + Mort_RU, 5.5f),
                                new DialogViewer.RecordDialog(z_RU + ": Перевозит деньги в грузовиках сегодня в банк. Их мы и заберем.", 5.5f),
                                new DialogViewer.RecordDialog(jake_RU + ": Ты хочешь сказать, что они так просто отдадут нам все деньги?", 4.36f),
                                new DialogViewer.RecordDialog(jake_RU + ": И сколько охраны, сколько бабла?", 3f),
                                new DialogViewer.RecordDialog(z_RU + ": Бабла достаточно, но надо поделиться с тем, кто дал нам информацию", 3.8f),
                                new DialogViewer.RecordDialog(z_RU + ": Наша цель не только деньги, нам нужно отомстить!", 3.533f)
                            };
                        case 2:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Что это за маска?!", 1.751f),
                                new DialogViewer.RecordDialog(jake_RU + ": Да нормальная маска", 1.125f),
                                new DialogViewer.RecordDialog(z_RU + ": А может, поменяемся?", 1.557f),
                                new DialogViewer.RecordDialog(jake_RU + ": Поехали уже", 0.888f)
                            };
                        case 3:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Перекрой им дорогу, чтобы уехать не смогли", 2.19f),
                                new DialogViewer.RecordDialog(z_RU + ": Они точно не обрадуются, так что держи оружие на готове!", 3.5f)
                            };
                        case 4:
                            //music
                            return new DialogViewer.RecordDialog[0];
                        case 5:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Садись в грузовик, я будут ждать тебя в доках!", 2.866f)
                            };
                        // Dialogs 6 through 15 carry no text. Their clips from GetDialogAudio
                        // still play, and DialogViewer.ManualShow receives zero-length arrays for
                        // them.
                        case 6:
                            return new DialogViewer.RecordDialog[0];
                        case 7:
                            return new DialogViewer.RecordDialog[0];
                        case 8:
                            return new DialogViewer.RecordDialog[0];
                        case 9:
                            return new DialogViewer.RecordDialog[0];
                        case 10:
                            return new DialogViewer.RecordDialog[0];
                        case 11:
                            return new DialogViewer.RecordDialog[0];
                        case 12:
                            return new DialogViewer.RecordDialog[0];
                        case 13:
                            return new DialogViewer.RecordDialog[0];
                        case 14:
                            return new DialogViewer.RecordDialog[0];
                        case 15:
                            return new DialogViewer.RecordDialog[0];
                        case 16:
                            // The second time is 4 seconds; the English version of this dialog
                            // uses a first time of 6.18 seconds, so the two languages run for
                            // different total lengths.
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Ты готов добить Альвареса?", 2.406f),
                                new DialogViewer.RecordDialog(z_RU + ": Едь в магазин за снайперской винтовкой, а потом ко мне", 4f)
                            };
                        case 17:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Я придумал как пробраться на завод Альвареса.", 3.028f),
                                new DialogViewer.RecordDialog(z_RU + ": Захватываем один из грузовиков его компании, одеваем форму", 3.5f),
                                new DialogViewer.RecordDialog(z_RU + ": его сотрудников, а они полежат в кузове", 4.9f),
                                new DialogViewer.RecordDialog(jake_RU + ": Взял бомбу?", 1.517f),
                                new DialogViewer.RecordDialog(z_RU + ": Да, только она с часовым механизмом", 2.164f),
                                new DialogViewer.RecordDialog(z_RU + ": так что у нас будет мало времени, чтобы оттуда смотаться", 3f)
                            };
                        case 18:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Залезай на эту крышу  и прикрывай меня!", 3.152f)
                            };
                        case 19:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Видишь меня?", 1.566f)
                            };
                        case 20:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(jake_RU + ": Вижу", 0.933f),
                                new DialogViewer.RecordDialog(z_RU + ": Надо снять охрану, с ними я не пройду", 4.138f)
                            };
                        case 21:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_RU + ": Черт! Убери охранников! Тут щас все рванет!", 4.289f)
                            };
                    }

                    // Same fall-through as the other missions: an unlisted dialog index ends up at
                    // return null.
                    break;
            }
        }
        else
        {
            // English branch. It mirrors the mission and dialog numbers of the Russian branch case
            // for case, so the null and empty-array results line up across languages.
            switch (mission)
            {
                //mission 1
                case 0:
                    switch (dialog)
                    {
                        case 0:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": What the hell! Who did raise alarm?", 2.427f)
                            };
                        case 1:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(jake_EN + ": I know that the silencers are faked and this guy is sneaky!", 3.95f)
                            };
                        case 2:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Let's get out of here! We have no time.", 2.6f),
                                new DialogViewer.RecordDialog(z_EN + ": There is a car on the parking lot. We can drop out on it.", 2.8f)
                            };
                        case 3:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Follow me!", 0.8f)
                            };
                        case 4:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Be careful! They are round the corner.", 2.071f)
                            };
                        case 5:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Cops! Lie down!", 1.499f)
                            };
                        case 6:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Oh, damn it! Break through to the pickup truck! I catch you up", 4.2f)
                            };

                        case 7:
                            return new[]
                            {
                                new DialogViewer.RecordDialog("Jake: I'll drive and you get to the body and cover our backs", 3.9f)
                            };
                        case 8:
                            return new[]
                            {
                                new DialogViewer.RecordDialog("Jake: Shoot! Shoot them!", 1.295f)
                            };
                        case 9:
                            // Two records for one clip in the audio table; the subtitle display
                            // still uses both times, 4.374 and 1.5 seconds.
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Take that, bastard! Yippee! They smashed so cool!", 4.374f),
                                new DialogViewer.RecordDialog(z_EN + ": I've always dreamed to blow up a car.", 1.5f)
                            };
                        case 10:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": I get some medical treatment.", 3.767f)
                            };
                    }

                    // Falls through to return null for an unlisted dialog of mission 1.
                    break;
                //mission 2
                case 1:
                    switch (dialog)
                    {
                        case 0:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": It's time to catch up. I wait for you near the house.", 1.601f),
                                new DialogViewer.RecordDialog(jake_EN + ": I'll be here soon.", 2.071f)
                            };
                        case 1:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": I found that man. Let's come and talk with him.", 3.246f)
                            };
                        case 2:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Hey man, we have to talk! I got word that this was your doing!", 3.901f),
                                new DialogViewer.RecordDialog(tommy_EN + ": It wasn't me! I was set up!", 2.791f)
                            };
                        case 3:
                            // Empty, as in the Russian branch, so both languages behave alike for
                            // these dialog numbers.
                            return new DialogViewer.RecordDialog[0];
                        case 4:
                            return new DialogViewer.RecordDialog[0];
                        case 5:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(tommy_EN + ": Try to get me!", 2.544f)
                            };

                        case 6:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(tommy_EN + ": Don't kill me! It wasn't me!", 5.662f),
                                new DialogViewer.RecordDialog(z_EN + ": Who was it, then?", 1.805f),
                                new DialogViewer.RecordDialog(tommy_EN + ": I am a goner if I tell!", 6.665f),
                                new DialogViewer.RecordDialog(z_EN + ": You're dead anyway! I count to three...", 4.115f),
                                new DialogViewer.RecordDialog(tommy_EN + ": Okay, okay! It's Mister Alvares! He owns a part of this city!", 5.767f)
                            };
                        case 7:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": TWO, THREE.", 1.233f)
                            };
                        case 8:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(jake_EN + ": What the hell?!", 2.235f),
                                new DialogViewer.RecordDialog(z_EN + ": I told I count to three…", 0.912f)
                            };
                        case 9:
                            return new DialogViewer.RecordDialog[0];
                        case 10:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Take his car. He won't be needing it.", 2.978f)
                            };
                    }

                    // Falls through to return null for an unlisted dialog of mission 2.
                    break;
                //mission 3
                case 2:
                    switch (dialog)
                    {
                        case 0:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Dude, do you want to get Mr. Martinas? Get in your car and come here", 5.324f)
                            };
                        case 1:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Go to clothing store.", 1.325f),
                                new DialogViewer.RecordDialog(jake_EN + ": But why?", 2.34f),
                                new DialogViewer.RecordDialog(z_EN + ": Alvares is a tough man", 2.523f),
                                new DialogViewer.RecordDialog(z_EN + ": so this mission has to be approached with a claer head.", 4f),
                                new DialogViewer.RecordDialog(z_EN + ": We are going for masks to conceal our faces.", 4.4f),
                                new DialogViewer.RecordDialog(z_EN + ": Neighborhood guy told me that " + Mort_EN, 5.4f),
                                new DialogViewer.RecordDialog(z_EN + ": moves his money to bank in trucks today. We'll take them.", 6f),
                                new DialogViewer.RecordDialog(jake_EN + ": You think they will just hand money to us?", 4.2f),
                                new DialogViewer.RecordDialog(jake_EN + ": How many enemies? How much cash?", 2.919f),
                                new DialogViewer.RecordDialog(z_EN + ": There'll be a buttload of cash, but we have to share with the informant.", 4.768f),
                                new DialogViewer.RecordDialog(z_EN + ": Our goal isn't the money. It is revenge!", 4.2f)
                            };
                        case 2:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": What is this bullshit of mask?!", 1.556f),
                                new DialogViewer.RecordDialog(jake_EN + ": Man, this mask is OK.", 0.99f),
                                new DialogViewer.RecordDialog(z_EN + ": How about swap?", 1.005f),
                                new DialogViewer.RecordDialog(jake_EN + ": Just drive already.", 0.837f)
                            };
                        case 3:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Block the way so they can't get out.", 3.058f),
                                new DialogViewer.RecordDialog(z_EN + ": They won't be gald to see us so ready your weapon!", 3.8f)
                            };
                        case 4:
                            //music
                            return new DialogViewer.RecordDialog[0];
                        case 5:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Get in truck. I'll wait for you on the docks!", 2.346f)
                            };
                        // Dialogs 6 through 15 are empty in both languages, matching the Russian
                        // branch.
                        case 6:
                            return new DialogViewer.RecordDialog[0];
                        case 7:
                            return new DialogViewer.RecordDialog[0];
                        case 8:
                            return new DialogViewer.RecordDialog[0];
                        case 9:
                            return new DialogViewer.RecordDialog[0];
                        case 10:
                            return new DialogViewer.RecordDialog[0];
                        case 11:
                            return new DialogViewer.RecordDialog[0];
                        case 12:
                            return new DialogViewer.RecordDialog[0];
                        case 13:
                            return new DialogViewer.RecordDialog[0];
                        case 14:
                            return new DialogViewer.RecordDialog[0];
                        case 15:
                            return new DialogViewer.RecordDialog[0];
                        case 16:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Are you ready to finish Alvares off?", 6.18f),
                                new DialogViewer.RecordDialog(z_EN + ": Grab a sniper rifle in a store and come to me.", 4f)
                            };
                        case 17:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": I figured out how to sneak into Alvares factory.", 2f),
                                new DialogViewer.RecordDialog(z_EN + ": We'll capture his truck and disguise as", 4f),
                                new DialogViewer.RecordDialog(z_EN + ": his employees while they lay in the back.", 3.818f),
                                new DialogViewer.RecordDialog(jake_EN + ": Did you get a bomb?", 1.507f),
                                new DialogViewer.RecordDialog(z_EN + ": Yes, a time bomb", 5.603f),
                                new DialogViewer.RecordDialog(z_EN + ": which is why we don't have much time to get out.", 3f)
                            };
                        case 18:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Get on this roof and cover me!", 2.476f)
                            };
                        case 19:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Can you see me?", 1.465f)
                            };
                        case 20:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(jake_EN + ": Yep", 1.104f),
                                new DialogViewer.RecordDialog(z_EN + ": I can't pass. Take out the guards!", 3.233f)
                            };
                        case 21:
                            return new[]
                            {
                                new DialogViewer.RecordDialog(z_EN + ": Crap! Take out the guards! This place'll blow!", 4.695f)
                            };
                    }

                    // Falls through to return null for an unlisted dialog of mission 3.
                    break;
            }
        }

        // Reached for any mission or dialog number outside the tables; PlayDialog then returns
        // without starting audio, showing subtitles or calling its callback.
        return null;
    }

    /// <summary>
    /// Returns the voice records of one dialog, built from full literal resource paths. It covers
    /// exactly the same mission and dialog pairs as GetDialog, so whenever GetDialog is non-null
    /// this result is non-null too. Only DialogControl and PlayDialogAudio2 consume the records:
    /// the first reads the clip, the second also its time and isNotPausing.
    /// </summary>
    public static RecordDialogAudio[] GetDialogAudio(int mission, int dialog)
    {
        // Language is chosen per call from StaticData.RUL, like GetDialog, so a text and audio
        // lookup made back to back agree as long as the flag does not change between them.
        if(StaticData.RUL)
        {
            switch (mission)
            {
                //mission 1
                case 0:
                    switch(dialog)
                    {
                        case 0:
                            // Path parts are one-based: mission index 0 and dialog index 0 load
                            // M1, D1, S1. Mission 1 keeps that offset up to dialog 9.
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D1_S1")
                            };
                        case 1:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D2_S1")
                            };
                        case 2:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D3_S1")
                            };
                        case 3:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D4_S1")
                            };
                        case 4:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D5_S1")
                            };
                        case 5:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D6_S1")
                            };
                        case 6:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D7_S1")
                            };

                        case 7:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D8_S1")
                            };
                        case 8:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D9_S1")
                            };
                        case 9:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_1/RUS_M1_D10_S1")
                            };
                        // Empty array, unlike the one-line subtitle for the same dialog.
                        // PlayDialog passes it on unchecked, DialogControl skips playback and
                        // invokes the callback at once, inside StartCoroutine, before the subtitle
                        // is even shown.
                        case 10:
                            return new RecordDialogAudio[0];
                    }
                    break;
                //mission 2
                case 1:
                    switch(dialog)
                    {
                        case 0:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D1_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D1_S2")
                            };
                        case 1:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D2_S1")
                            };
                        case 2:
                            // This and a few other Russian records use the overload with a float;
                            // the English records for the same dialogs use the single-argument
                            // one. The only code here that reads a record's time is
                            // PlayDialogAudio2.
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D3_S1", 3.979f),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D3_S2")
                            };
                        case 3:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D4_S1")
                            };
                        case 4:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D5_S1")
                            };
                        case 5:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D6_S1")
                            };

                        case 6:
                            // Five clips in the same order as the five subtitle lines of this
                            // dialog.
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S1", 5.551f),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S2"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S3"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S4"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S5", 4.984f)
                            };
                        case 7:
                            // From this dialog on the file numbers stop following the dialog
                            // index: dialogs 7 and 8 continue the D7 subtitle numbering with S6 to
                            // S8, dialog 9 loads D8 and dialog 10 loads D9.
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S6")
                            };
                        case 8:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S7"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D7_S8")
                            };
                        case 9:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D8_S1")
                            };
                        case 10:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_2/RUS_M2_D9_S1")
                            };
                    }

                    // Unlisted dialog numbers for mission 2 reach return null.
                    break;
                //mission 3
                case 2:
                    switch(dialog)
                    {
                        case 0:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D1_S1")
                            };
                        case 1:
                            // The third record uses the overload with a bool; PlayDialogAudio2
                            // skips adding its time to the running delay when isNotPausing is set,
                            // so the next clip starts at the same moment.
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S2"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S3", true),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S4"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S5"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S6"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D2_S7")
                            };
                        case 2:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D3_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D3_S2"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D3_S3"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D3_S4")
                            };
                        case 3:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D4_S1")
                            };
                        case 4:
                            // Three clips for a dialog whose subtitle array is empty, so this
                            // dialog plays voice only.
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D5_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D5_S2"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D5_S3")
                            };
                        case 5:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D6_S1")
                            };
                        case 6:
                            // Dialogs 6 through 15 have clips but no subtitle lines; the path
                            // numbers here follow the dialog index plus one again.
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D7_S1")
                            };
                        case 7:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D8_S1")
                            };
                        case 8:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D9_S1")
                            };
                        case 9:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D10_S1")
                            };
                        case 10:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D11_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D11_S2")
                            };
                        case 11:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D12_S1")
                            };
                        case 12:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D13_S1")
                            };
                        case 13:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D14_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D14_S2")
                            };
                        case 14:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D15_S1")
                            };
                        case 15:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D16_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D16_S2"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D16_S3")
                            };
                        case 16:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D17_S1")
                            };
                        case 17:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D18_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D18_S2"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D18_S3")
                            };
                        case 18:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D19_S1")
                            };
                        case 19:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D20_S1")
                            };
                        case 20:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D21_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D21_S2")
                            };
                        case 21:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/RUS/M_3/RUS_M3_D22_S1")
                            };
                    }
                    // Unlisted dialog numbers for mission 3 reach return null.
                    break;
            }
        }
        else
        {
            // English paths mirror the Russian ones with the ENG folder and prefix, including the
            // same D7_S6 to S8 numbering for mission 2 dialogs 7 and 8.
            switch (mission)
            {
                //mission 1
                case 0:
                    switch(dialog)
                    {
                        case 0:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D1_S1")
                            };
                        case 1:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D2_S1")
                            };
                        case 2:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D3_S1")
                            };
                        case 3:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D4_S1")
                            };
                        case 4:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D5_S1")
                            };
                        case 5:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D6_S1")
                            };
                        case 6:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D7_S1")
                            };

                        case 7:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D8_S1")
                            };
                        case 8:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D9_S1")
                            };
                        case 9:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_1/ENG_M1_D10_S1")
                            };
                        case 10:
                            // Empty for the same slot as in Russian, so the callback fires
                            // immediately in both languages.
                            return new RecordDialogAudio[0];
                    }
                    break;
                //mission 2
                case 1:
                    switch(dialog)
                    {
                        case 0:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D1_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D1_S2")
                            };
                        case 1:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D2_S1")
                            };
                        case 2:
                            // These records use the single-argument overload, where the Russian
                            // table passes a time for the first clip.
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D3_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D3_S2")
                            };
                        case 3:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D4_S1")
                            };
                        case 4:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D5_S1")
                            };
                        case 5:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D6_S1")
                            };

                        case 6:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S2"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S3"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S4"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S5")
                            };
                        case 7:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S6")
                            };
                        case 8:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S7"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D7_S8")
                            };
                        case 9:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D8_S1")
                            };
                        case 10:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_2/ENG_M2_D9_S1")
                            };
                    }

                    break;
                //mission 3
                case 2:
                    switch(dialog)
                    {
                        case 0:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D1_S1")
                            };
                        case 1:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S2"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S3", true),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S4"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S5"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S6"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D2_S7")
                            };
                        case 2:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D3_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D3_S2"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D3_S3"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D3_S4")
                            };
                        case 3:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D4_S1")
                            };
                        case 4:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D5_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D5_S2"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D5_S3")
                            };
                        case 5:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D6_S1")
                            };
                        case 6:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D7_S1")
                            };
                        case 7:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D8_S1")
                            };
                        case 8:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D9_S1")
                            };
                        case 9:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D10_S1")
                            };
                        case 10:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D11_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D11_S2")
                            };
                        case 11:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D12_S1")
                            };
                        case 12:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D13_S1")
                            };
                        case 13:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D14_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D14_S2")
                            };
                        case 14:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D15_S1")
                            };
                        case 15:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D16_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D16_S2"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D16_S3")
                            };
                        case 16:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D17_S1")
                            };
                        case 17:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D18_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D18_S2"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D18_S3")
                            };
                        case 18:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D19_S1")
                            };
                        case 19:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D20_S1")
                            };
                        case 20:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D21_S1"),
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D21_S2")
                            };
                        case 21:
                            return new[]
                            {
                                new RecordDialogAudio("Missions/MissionSounds/ENG/M_3/ENG_M3_D22_S1")
                            };
                    }

                    break;
            }

        }

        // Reached for any mission or dialog number not listed above.
        return null;
    }

    /// <summary>
    /// Lazily creates the holder instance. The == null test uses Unity's overloaded comparison, so
    /// once the GameObject is destroyed, for example by a scene unload, the next access builds a
    /// fresh one.
    /// </summary>
    private static MissionsDialogs I
    {
        get
        {
            if(m_I==null)
            {
                GameObject go = new GameObject("Костыль для MissionDialogs");
                // AddComponent on a new active GameObject runs Awake right away, so InitNames has
                // finished before the instance is returned.
                m_I = go.AddComponent<MissionsDialogs>();
            }
            return m_I;
        }
    }
    private void PLayDialogControl(RecordDialogAudio[] aus, Action callback, bool unscale)
    {
        if (cor != null) StopCoroutine(cor);
        // StartCoroutine runs DialogControl up to its first yield during this call, so for an
        // empty or null array the callback has already run when this line returns.
        cor = StartCoroutine(I.DialogControl(aus, callback, unscale));

    }
    /// <summary>
    /// Sets the possessive form of the boss name in a static field: always in Russian, and in
    /// English only when StaticData.RUL is false at wake time. The values persist for the rest of
    /// the run and are not recomputed when the language changes later.
    /// </summary>
    private void InitNames()
    {
        string z = z_RU;
        string a = z_RU + "а";
        string b = z_RU + "у";
        string c = z_RU + "ом";
        string d = tommy_RU;

        Mort_a_RU = "Альвареса";
        string e = Mort_a_RU;

        // In the English branch all grammatical forms collapse to the plain name, since only
        // Russian needs case endings.
        if (!StaticData.RUL)
        {
            z = z_EN;
            a = z_EN;
            b = z_EN;
            c = z_EN;
            d = tommy_EN;
            Mort_a_EN = "Alvares's";
            e = Mort_a_EN;
        }
    }

    private void Awake()
    {
        InitNames();
    }

    /// <summary>
    /// Releases the borrowed AudioSource when the holder is disabled or destroyed, so a sequence
    /// cut off by a scene change does not keep the source.
    /// </summary>
    private void OnDisable()
    {
        AudioController.UnRegisterSource(ref idAS);
    }

    /// <summary>
    /// Plays the clips one after another on a single borrowed AudioSource, waiting each frame until
    /// the current one stops, then releases the source and calls the callback. With a null or empty
    /// array it skips straight to the callback. When no free source is available it ends without
    /// calling the callback.
    /// </summary>
    private IEnumerator DialogControl(RecordDialogAudio[] aus, Action callback, bool unscale)
    {
        if (aus != null && aus.Length > 0)
        {

            AudioSource source;
            // Releases a source still held from an earlier sequence that was stopped mid-play
            // through PLayDialogControl, so each new sequence starts with at most one
            // registration.
            AudioController.UnRegisterSource(ref idAS);
            // The unscale flag comes from the isMacro argument of the public methods and is passed
            // on unchanged.
            idAS = AudioController.RegisterFreeSource(out source, unscale);
            if(source==null)
            {
                // Ends the coroutine without releasing idAS and without invoking the callback;
                // callers waiting on the callback get no signal in this case.
                yield break;
            }

            for (int i = 0; i < aus.Length; i++)
            {
                
                // Each clip replaces the previous one on the same source, so the clips never
                // overlap.
                source.clip = aus[i].audio;
                source.Play();

                // Yields one frame per check; the next clip starts on the first frame the utility
                // reports the source as no longer playing.
                while (AudioUtillity.IsPlayingAccurate(source))
                {
                    yield return null;
                }
            }
            // Released before the callback runs, so a callback that starts a new dialog finds the
            // source free again.
            AudioController.UnRegisterSource(ref idAS);
        }

        // Runs after every clip has finished, or at once for an empty array; it is skipped if the
        // coroutine is stopped or the source was unavailable.
        if (callback != null) callback.Invoke();

        yield break;
    }

    /// <summary>
    /// Public entry for playing records without subtitles. Unlike PlayDialog it returns early on a
    /// null or empty array, so the callback is not invoked at all in that case.
    /// </summary>
    public static void PlayDialogAudio(RecordDialogAudio[] aus, Action callback = null, bool isMacro = false)
    {
        if (aus == null || aus.Length == 0) return;
        InnerPlayDialogAudio(aus,callback,isMacro);
    }

    /// <summary>
    /// Shared path for both public entries; it reaches the coroutine through I, creating the holder
    /// on first use.
    /// </summary>
    private static void InnerPlayDialogAudio(RecordDialogAudio[] aus, Action callback, bool isMacro)
    {
        I.PLayDialogControl(aus,callback,isMacro);
    }


    /// <summary>
    /// Timer-based alternative to the coroutine path: each clip is scheduled with TimerController
    /// at a delay built from the record times and played at the player's position when its timer
    /// fires. Nothing stops earlier calls, so two calls can overlap.
    /// </summary>
    public static void PlayDialogAudio2(RecordDialogAudio[] aus, Action callback = null, bool isMacro=false)
    {

        if (aus == null || aus.Length == 0)
        {
            // An empty or null array logs an error and returns, so no callback is scheduled.
            Debug.LogError("Empty Dialog");
            return;
        }

        // First clip starts after 0.01 seconds. Example with times 2, 3 and 1 where the second
        // record has isNotPausing set: clip 0 at 0.01, delay becomes 2.01; clip 1 at 2.01, delay
        // stays 2.01; clip 2 at 2.01, delay becomes 3.01; callback at 3.01.
        float z0 = 0.01f;

        for (int i = 0; i < aus.Length; i++)
        {
            RecordDialogAudio r = aus[i];
            // Copied into a local declared inside the loop so each lambda captures its own clip
            // rather than a shared loop variable.
            AudioClip tempau = r.audio;
            TimerController.StaticAddTimer(z0, () =>
            {
                // The player position is read when the timer fires, not when it is scheduled, so
                // the clip plays where the player is at that moment. The third argument is 4 when
                // isMacro is set and 0 otherwise.
                AudioController.PlaySoundAtPosition(tempau, Player.CurrentObjectPlayerControl.position, isMacro ? 4 : 0, 1f);
            },isMacro);
            // Clips flagged isNotPausing do not push back later clips, so the next record starts
            // together with this one.
            if(!r.isNotPausing) z0 += r.time;
        }
        // The callback is scheduled at the total delay, the start time after the last record's
        // time is added, and gets false where the clips got isMacro.
        if (callback!=null) TimerController.StaticAddTimer(z0, callback, false);
    }

    /// <summary>
    /// Plays one clip at the player's current position with the same fixed arguments 0 and 1f that
    /// PlayDialogAudio2 uses when isMacro is false.
    /// </summary>
    static void ShamePlayAudioPlz(AudioClip au)
    {
        AudioController.PlaySoundAtPosition(au, Player.CurrentObjectPlayerControl.position, 0, 1f);
    }

    /// <summary>
    /// Main entry: plays voice and subtitles of one dialog together. The callback is tied to the
    /// end of the audio, not of the subtitles, so when the audio is empty it fires before
    /// ManualShow is called.
    /// </summary>
    public static void PlayDialog(int m, int d, Action callback = null, bool isMacro = false)
    {
        DialogViewer.RecordDialog[] ds = GetDialog(m, d);
        // Null means the mission or dialog number is unknown; nothing plays and the callback is
        // not called. An empty subtitle array is not treated as missing and still plays its clips.
        if (ds == null) return;
        // Audio is started before the subtitles and bypasses the empty-array guard of
        // PlayDialogAudio. Because both tables list the same pairs, this lookup is non-null
        // whenever the text lookup above was.
        InnerPlayDialogAudio(GetDialogAudio(m, d), callback, isMacro);

        // Splits the records into two parallel arrays of equal length, one with texts and one with
        // times, in the order the records were listed.
        int n = ds.Length;
        string[] ss = new string[n];
        float[] ts = new float[n];

        for (int i = 0; i < n; i++)
        {
            ss[i] = ds[i].text;
            ts[i] = ds[i].time;
        }
        // Runs after the coroutine has started, so a callback fired synchronously for an empty
        // clip list comes before the subtitles appear.
        DialogViewer.I.ManualShow(ss, ts, isMacro);
    }
}
