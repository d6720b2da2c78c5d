/*
 * Holds the player-facing UI strings for four languages and picks one by a single global language
 * setting. Parse turns a typed name or code into a Language, Code turns one back into a two-letter
 * code, and assigning the result to Lang switches every later lookup. T looks a key up in the text
 * table and returns the column for Lang. It falls back to English, then to the key itself, when a
 * translation is missing. F runs the chosen text through string.Format and returns the bare text
 * if formatting fails, so a bad key or argument list never throws into menu or HUD code.
 */
using System.Collections.Generic;

namespace EFS
{
    // Multilingual UI texts: only the TEXT shown to the player is translated.
    public static class Loc
    {
        /// <summary>
        /// Global, mutable selection read on every call to T and F. Nothing is cached, so assigning
        /// a new value changes all text fetched afterwards, which is what lets the menu language
        /// switch without a restart. Its integer value doubles as the column index into each text
        /// row.
        /// </summary>
        public static Language Lang = Language.English;

        /// <summary>
        /// Accepts loose input: case and surrounding spaces are ignored, and each language has
        /// three spellings. Anything it does not recognise becomes English rather than an error, so
        /// a bad stored value degrades to the fallback language.
        /// </summary>
        public static Language Parse(string s)
        {
            // A null string is replaced by "" before Trim, so null, empty and whitespace-only
            // input all fall through to English. ToUpperInvariant keeps the match independent of
            // the machine culture. For example " fr " becomes "FR" and gives French. "Français"
            // becomes "FRANÇAIS", which matches no case because of the cedilla, so it gives
            // English.
            switch ((s ?? "").Trim().ToUpperInvariant())
            {
                // The accepted names are plain ASCII, so accented spellings of a language name are
                // not recognised here.
                case "FR": case "FRENCH": case "FRANCAIS": return Language.French;
                case "ES": case "SPANISH": case "ESPANOL": return Language.Spanish;
                case "DE": case "GERMAN": case "DEUTSCH": return Language.German;
                // Covers English, its aliases and every unmatched string alike.
                default: return Language.English;
            }
        }

        /// <summary>
        /// Inverse of Parse for the two-letter codes: feeding the result back into Parse returns
        /// the same language for each of the four listed values. This makes the code a
        /// round-trippable form for storing the choice as text.
        /// </summary>
        public static string Code(Language l)
        {
            // Any Language value other than the three named here, including English, maps to "EN"
            // through the default branch.
            switch (l)
            {
                case Language.French:  return "FR";
                case Language.Spanish: return "ES";
                case Language.German:  return "DE";
                // Parse("EN") also resolves to English through its own default branch, so the
                // round trip holds for English even though "EN" is not matched explicitly there.
                default:               return "EN";
            }
        }

        /// <summary>
        /// Display names in the same order as the text columns (English, French, Spanish, German).
        /// Entry i therefore describes the same language as column i of every row in Texts. They
        /// are ASCII-only like the translations, avoiding accented characters.
        /// </summary>
        public static readonly string[] LanguageNames = { "English", "Francais", "Espanol", "Deutsch" };

        // T(key) → ["EN","FR","ES","DE"]  (English included as a fallback)
        private static readonly Dictionary<string, string[]> Texts = new Dictionary<string, string[]> {
{ "SUB_MAIN", new[]{"Faction Wanted Survival","Faction Wanted Survival","Faction Wanted Survival","Faction Wanted Survival"} },
{ "SUB_OPTIONS", new[]{"Options","Options","Opciones","Optionen"} },
{ "SUB_STATS", new[]{"Your performance","Vos performances","Tu rendimiento","Deine Leistung"} },
{ "LANGUAGE", new[]{"LANGUAGE","LANGUE","IDIOMA","SPRACHE"} },
{ "LANGUAGE_DESC", new[]{"Change the menu language live.","Change la langue du menu en direct.","Cambia el idioma del menu en directo.","Andert die Menusprache live."} },
{ "WANTED_ACTIVE", new[]{"WANTED ACTIVE","RECHERCHE ACTIVE","BUSQUEDA ACTIVA","FAHNDUNG AKTIV"} },
{ "WANTED_ACTIVE_DESC", new[]{"Enable/disable being wanted by the selected faction. You start at the chosen star and climb by killing enemies.","Active/desactive la recherche par la faction selectionnee. Tu demarres a l'etoile de depart et tu montes en tuant des ennemis.","Activa/desactiva la busqueda por la faccion elegida. Empiezas en la estrella inicial y subes matando enemigos.","Aktiviert/deaktiviert die Fahndung der gewahlten Fraktion. Du startest beim Startstern und steigst durch Toten von Gegnern."} },
{ "STARS", new[]{"Stars","Etoiles","Estrellas","Sterne"} },
{ "TIME", new[]{"Time","Temps","Tiempo","Zeit"} },
{ "RECORD", new[]{"Record","Record","Record","Rekord"} },
{ "SPAWN_UNIT", new[]{"SPAWN A UNIT","SPAWN UNE UNITE","GENERAR UNA UNIDAD","EINHEIT SPAWNEN"} },
{ "SPAWN_UNIT_DESC", new[]{"Force-spawn a unit of the current level (debug).","Force le spawn d'une unite du niveau actuel (debug).","Fuerza la generacion de una unidad del nivel actual (debug).","Erzwingt das Spawnen einer Einheit der aktuellen Stufe (Debug)."} },
{ "CLEANUP", new[]{"CLEAN UP","CLEAN UP","LIMPIAR","AUFRAUMEN"} },
{ "CLEANUP_DESC", new[]{"Remove all mod peds and vehicles.","Supprime tous les PNJ et vehicules du mod.","Elimina todos los PNJ y vehiculos del mod.","Entfernt alle Mod-NPCs und -Fahrzeuge."} },
{ "SETTINGS", new[]{"SETTINGS","OPTIONS","AJUSTES","EINSTELLUNGEN"} },
{ "SETTINGS_DESC", new[]{"Faction, starting star, HUD...","Faction, etoile de depart, HUD...","Faccion, estrella inicial, HUD...","Fraktion, Startstern, HUD..."} },
{ "STATS", new[]{"STATS","STATS","ESTADISTICAS","STATISTIKEN"} },
{ "STATS_DESC", new[]{"Current session, last session, records.","Session en cours, derniere session, records.","Sesion actual, ultima sesion, records.","Aktuelle Sitzung, letzte Sitzung, Rekorde."} },
{ "FACTION", new[]{"FACTION","FACTION","FACCION","FRAKTION"} },
{ "FACTION_DESC", new[]{"Faction that hunts you (only unlocked ones appear).","Faction qui te recherche (seules les debloquees apparaissent).","Faccion que te busca (solo aparecen las desbloqueadas).","Fraktion, die dich jagt (nur freigeschaltete erscheinen)."} },
{ "GANGWAR", new[]{"GANG WAR","GUERRE DE GANGS","GUERRA DE BANDAS","BANDENKRIEG"} },
{ "GANGWAR_DESC", new[]{"Two factions hunt you AND fight each other. Spawns alternate between both sides.","Deux factions te chassent ET s'affrontent entre elles. Les spawns alternent entre les deux camps.","Dos facciones te cazan Y luchan entre si. Las apariciones alternan entre ambos bandos.","Zwei Fraktionen jagen dich UND bekampfen sich. Die Spawns wechseln zwischen beiden Seiten."} },
{ "ENEMY_FACTION", new[]{"ENEMY FACTION","FACTION ADVERSE","FACCION RIVAL","GEGNERISCHE FRAKTION"} },
{ "ENEMY_FACTION_DESC", new[]{"The second faction in gang war mode.","La deuxieme faction du mode guerre de gangs.","La segunda faccion del modo guerra de bandas.","Die zweite Fraktion im Bandenkrieg-Modus."} },
{ "CAMP", new[]{"YOUR SIDE","TON CAMP","TU BANDO","DEINE SEITE"} },
{ "CAMP_DESC", new[]{"In gang war: your allies don't attack you, fight the other faction and come fight at your side. Killing an ally gives nothing.","En guerre de gangs : tes allies ne t'attaquent pas, combattent l'autre faction et viennent se battre a tes cotes. Tuer un allie ne rapporte rien.","En guerra de bandas: tus aliados no te atacan, luchan contra la otra faccion y combaten a tu lado. Matar a un aliado no da nada.","Im Bandenkrieg: deine Verbundeten greifen dich nicht an, bekampfen die andere Fraktion und kampfen an deiner Seite. Einen Verbundeten zu toten bringt nichts."} },
{ "CAMP_NONE", new[]{"None (both attack you)","Aucun (les 2 t'attaquent)","Ninguno (ambos te atacan)","Keine (beide greifen an)"} },
{ "CAMP_MAIN", new[]{"Allied with main faction","Allie a la faction principale","Aliado con la faccion principal","Verbundet mit Hauptfraktion"} },
{ "CAMP_ENEMY", new[]{"Allied with enemy faction","Allie a la faction adverse","Aliado con la faccion rival","Verbundet mit Gegnerfraktion"} },
{ "START_STAR", new[]{"START STAR","ETOILE DE DEPART","ESTRELLA INICIAL","STARTSTERN"} },
{ "START_STAR_DESC", new[]{"Wanted level at start (useful to test high levels).","Niveau de recherche au demarrage (utile pour tester les hauts niveaux).","Nivel de busqueda al inicio (util para probar niveles altos).","Fahndungsstufe beim Start (nutzlich zum Testen hoher Stufen)."} },
{ "LOCK_STAR", new[]{"LOCK STAR","VERROUILLER L'ETOILE","BLOQUEAR ESTRELLA","STERN SPERREN"} },
{ "LOCK_STAR_DESC", new[]{"Freezes the current wanted level: it no longer rises (kills) or drops (escape). Ideal to fight a faction at a fixed level.","Gele le niveau de recherche actuel : il ne monte plus (kills) et ne descend plus (evasion). Ideal pour combattre une faction a un niveau fixe.","Congela el nivel de busqueda actual: ya no sube (muertes) ni baja (huida). Ideal para luchar a un nivel fijo.","Friert die aktuelle Fahndungsstufe ein: sie steigt nicht mehr (Kills) und fallt nicht mehr (Flucht). Ideal fur einen festen Level."} },
{ "HUD_STARS", new[]{"STARS HUD","HUD ETOILES","HUD ESTRELLAS","STERNE-HUD"} },
{ "HUD_STARS_DESC", new[]{"Show the wanted stars at the top right of the screen.","Affiche les etoiles de recherche en haut a droite de l'ecran.","Muestra las estrellas de busqueda arriba a la derecha.","Zeigt die Fahndungssterne oben rechts an."} },
{ "DEBUG_SPAWN", new[]{"DEBUG SPAWN","DEBUG SPAWN","DEBUG SPAWN","DEBUG SPAWN"} },
{ "DEBUG_SPAWN_DESC", new[]{"Show a subtitle at each unit spawn.","Affiche un sous-titre a chaque spawn d'unite.","Muestra un subtitulo en cada aparicion de unidad.","Zeigt bei jedem Einheiten-Spawn einen Untertitel."} },
{ "UNLOCK_ALL", new[]{"UNLOCK ALL FACTIONS","DEBLOQUER TOUTES LES FACTIONS","DESBLOQUEAR TODAS LAS FACCIONES","ALLE FRAKTIONEN FREISCHALTEN"} },
{ "UNLOCK_ALL_DESC", new[]{"Instantly unlock every faction (no restart needed).","Debloque toutes les factions immediatement (sans relancer le jeu).","Desbloquea todas las facciones al instante (sin reiniciar).","Schaltet sofort alle Fraktionen frei (kein Neustart notig)."} },
{ "BACK", new[]{"BACK","RETOUR","VOLVER","ZURUCK"} },
{ "BACK_DESC", new[]{"Back to the main menu.","Retour au menu principal.","Volver al menu principal.","Zuruck zum Hauptmenu."} },
{ "SEC_CURRENT", new[]{"--- CURRENT SESSION ---","--- SESSION EN COURS ---","--- SESION ACTUAL ---","--- AKTUELLE SITZUNG ---"} },
{ "SEC_LAST", new[]{"--- LAST SESSION ---","--- DERNIERE SESSION ---","--- ULTIMA SESION ---","--- LETZTE SITZUNG ---"} },
{ "SEC_PROGRESS", new[]{"--- PROGRESSION ---","--- PROGRESSION ---","--- PROGRESO ---","--- FORTSCHRITT ---"} },
{ "SEC_RECORDS", new[]{"--- RECORDS PER FACTION ---","--- RECORDS PAR FACTION ---","--- RECORDS POR FACCION ---","--- REKORDE PRO FRAKTION ---"} },
{ "L_FACTION", new[]{"Faction","Faction","Faccion","Fraktion"} },
{ "L_TIME", new[]{"Time","Temps","Tiempo","Zeit"} },
{ "L_MAXSTAR", new[]{"Max star","Etoile max","Estrella max","Max Stern"} },
{ "L_KILLS", new[]{"Enemies killed","Ennemis tues","Enemigos eliminados","Getotete Gegner"} },
{ "L_VEH", new[]{"Vehicles destroyed","Vehicules detruits","Vehiculos destruidos","Zerstorte Fahrzeuge"} },
{ "L_SCORE", new[]{"Score","Score","Puntuacion","Punkte"} },
{ "L_MONEY", new[]{"Money earned","Argent gagne","Dinero ganado","Verdientes Geld"} },
{ "L_CAREER", new[]{"Career kills","Kills de carriere","Bajas de carrera","Karriere-Kills"} },
{ "MAXSTARS_FMT", new[]{"  (max {0} stars)","  (max {0} etoiles)","  (max {0} estrellas)","  (max {0} Sterne)"} },
{ "SUB_GW_OFF_SAME", new[]{"Gang war disabled (identical factions).","Guerre de gangs desactivee (factions identiques).","Guerra de bandas desactivada (facciones identicas).","Bandenkrieg deaktiviert (identische Fraktionen)."} },
{ "SUB_FACTION_FMT", new[]{"Faction: {0}","Faction : {0}","Faccion: {0}","Fraktion: {0}"} },
{ "SUB_CHOOSE_DIFF", new[]{"~r~Choose an enemy faction different from the main one!","~r~Choisis une faction adverse differente de la principale !","~r~Elige una faccion rival distinta de la principal!","~r~Wahle eine andere gegnerische Fraktion als die Hauptfraktion!"} },
{ "SUB_GW_ON_FMT", new[]{"Gang war: {0} VS {1}","Guerre de gangs : {0} VS {1}","Guerra de bandas: {0} VS {1}","Bandenkrieg: {0} VS {1}"} },
{ "SUB_GW_OFF", new[]{"Gang war disabled.","Guerre de gangs desactivee.","Guerra de bandas desactivada.","Bandenkrieg deaktiviert."} },
{ "SUB_ENEMY_SAME", new[]{"~r~Enemy faction identical to main: ignored.","~r~Faction adverse identique a la principale : ignoree.","~r~Faccion rival identica a la principal: ignorada.","~r~Gegnerfraktion identisch mit Hauptfraktion: ignoriert."} },
{ "SUB_ENEMY_FMT", new[]{"Enemy faction: {0}","Faction adverse : {0}","Faccion rival: {0}","Gegnerfraktion: {0}"} },
{ "SUB_CAMP_FMT", new[]{"Side: {0}","Camp : {0}","Bando: {0}","Seite: {0}"} },
{ "SUB_STAR_LOCKED", new[]{"Star locked","Etoile verrouillee","Estrella bloqueada","Stern gesperrt"} },
{ "SUB_STAR_UNLOCKED", new[]{"Star unlocked","Etoile deverrouillee","Estrella desbloqueada","Stern entsperrt"} },
{ "SUB_LOADED_FMT", new[]{"Faction Wanted Survival loaded ({0}: menu)","Faction Wanted Survival charge ({0} : menu)","Faction Wanted Survival cargado ({0}: menu)","Faction Wanted Survival geladen ({0}: Menu)"} },
{ "HUD_ESCAPE", new[]{"ESCAPE","FUITE","HUIDA","FLUCHT"} },
{ "HUD_SEARCHING", new[]{"~ searching ~","~ recherche ~","~ buscando ~","~ Suche ~"} },
{ "HUD_LOCKED", new[]{"[locked]","[verrouille]","[bloqueada]","[gesperrt]"} },
{ "HUD_YOU", new[]{"YOU","TOI","TU","DU"} },
{ "EVT_WAVE", new[]{"ASSAULT","ASSAUT","ASALTO","ANGRIFF"} },
{ "EVT_BOUNTY", new[]{"BOUNTY x2","PRIME x2","RECOMPENSA x2","KOPFGELD x2"} },
{ "EVT_FRENZY", new[]{"FRENZY","DECHAINEMENT","FRENESI","RASEREI"} },
{ "EVT_LULL", new[]{"Lull","Accalmie","Calma","Flaute"} },
{ "SUM_TITLE", new[]{"END OF WANTED","FIN DE LA RECHERCHE","FIN DE LA BUSQUEDA","FAHNDUNG BEENDET"} },
{ "SUM_TIME", new[]{"Time survived","Temps survecu","Tiempo sobrevivido","Uberlebte Zeit"} },
{ "SUM_KILLS", new[]{"Enemies killed","Ennemis tues","Enemigos eliminados","Getotete Gegner"} },
{ "SUM_VEH", new[]{"Vehicles destroyed","Vehicules detruits","Vehiculos destruidos","Zerstorte Fahrzeuge"} },
{ "SUM_MAXSTAR", new[]{"Max star","Etoile max","Estrella max","Max Stern"} },
{ "SUM_SCORE", new[]{"Score","Score","Puntuacion","Punkte"} },
{ "SUM_MONEY", new[]{"Money earned","Argent gagne","Dinero ganado","Verdientes Geld"} },
{ "SUM_RECORD", new[]{"NEW TIME RECORD!","NOUVEAU RECORD DE TEMPS !","NUEVO RECORD DE TIEMPO!","NEUER ZEITREKORD!"} },
{ "UNLOCK_TITLE", new[]{"NEW FACTION UNLOCKED","NOUVELLE FACTION DEBLOQUEE","NUEVA FACCION DESBLOQUEADA","NEUE FRAKTION FREIGESCHALTET"} },
{ "PROG_UNLOCK", new[]{"Unlock","Deblocage","Desbloqueo","Freischaltung"} },
{ "PROG_REACH5", new[]{"reach 5 stars","atteins 5 etoiles","alcanza 5 estrellas","erreiche 5 Sterne"} },
{ "PROG_OR", new[]{"or","ou","o","oder"} },
{ "WORD_KILLS", new[]{"kills","kills","bajas","Kills"} },
{ "CORE_WANTED_FMT", new[]{"Wanted {0}: {1} star(s)","Recherche {0} : {1} etoile(s)","Busqueda {0}: {1} estrella(s)","Fahndung {0}: {1} Stern(e)"} },
{ "CORE_EVT_WAVE", new[]{"~r~ASSAULT! {0} sends massive reinforcements!","~r~ASSAUT ! {0} envoie des renforts massifs !","~r~ASALTO! {0} envia refuerzos masivos!","~r~ANGRIFF! {0} schickt massive Verstarkung!"} },
{ "CORE_EVT_BOUNTY", new[]{"~g~BOUNTY: money and score DOUBLED for 30s!","~g~PRIME : argent et score DOUBLES pendant 30s !","~g~RECOMPENSA: dinero y puntos DOBLES durante 30s!","~g~KOPFGELD: Geld und Punkte fur 30s VERDOPPELT!"} },
{ "CORE_EVT_FRENZY", new[]{"~o~FRENZY: they become more aggressive!","~o~DECHAINEMENT : ils deviennent plus agressifs !","~o~FRENESI: se vuelven mas agresivos!","~o~RASEREI: sie werden aggressiver!"} },
{ "CORE_EVT_LULL", new[]{"~y~Lull: they regroup...","~y~Accalmie : ils se regroupent...","~y~Calma: se reagrupan...","~y~Flaute: sie sammeln sich..."} },
{ "CORE_NOISE", new[]{"~r~Noise! They located you.","~r~Du bruit ! Ils vous ont localise.","~r~Ruido! Te han localizado.","~r~Larm! Sie haben dich geortet."} },
{ "CORE_SPOTTED", new[]{"~r~Spotted! The search resumes.","~r~Repere ! La recherche reprend.","~r~Detectado! La busqueda se reanuda.","~r~Entdeckt! Die Suche geht weiter."} },
{ "CORE_SEARCH_SET", new[]{"~y~Searching: search area established...","~y~Recherche : zone de recherche etablie...","~y~Busqueda: zona de busqueda establecida...","~y~Suche: Suchzone eingerichtet..."} },
{ "CORE_ESCAPED", new[]{"~g~You lost the faction!","~g~Vous avez seme la faction !","~g~Has despistado a la faccion!","~g~Du hast die Fraktion abgehangt!"} },
{ "CORE_MILESTONE", new[]{"~g~{0} kills: health, armor and ammo maxed!","~g~{0} kills : vie, armure et munitions au max !","~g~{0} bajas: vida, armadura y municion al maximo!","~g~{0} Kills: Leben, Panzerung und Munition voll!"} },
{ "CORE_STARUP", new[]{"~r~{0}: wanted level {1}!","~r~{0} : niveau de recherche {1} !","~r~{0}: nivel de busqueda {1}!","~r~{0}: Fahndungsstufe {1}!"} },
{ "CORE_REWARD", new[]{"~g~Tier {0}: 2 upgraded weapons recovered!","~g~Palier {0} : 2 armes ameliorees recuperees !","~g~Nivel {0}: 2 armas mejoradas recuperadas!","~g~Stufe {0}: 2 verbesserte Waffen erhalten!"} },
{ "CORE_COMP_FULL", new[]{"Full composition at {0} star(s).","Composition au complet a {0} etoile(s).","Composicion completa con {0} estrella(s).","Volle Aufstellung bei {0} Stern(en)."} },
{ "CORE_SPAWN_NONE", new[]{"No unit could be spawned.","Aucune unite n'a pu etre spawnee.","No se pudo generar ninguna unidad.","Es konnte keine Einheit gespawnt werden."} },
{ "CORE_ROADBLOCK", new[]{"~r~Roadblock ahead!","~r~Barricade en approche !","~r~Control de carretera adelante!","~r~Strassensperre voraus!"} },
{ "BLIP_SEARCH_AREA", new[]{"Search area","Zone de recherche","Zona de busqueda","Suchzone"} },
{ "UNLOCK_HINT_FMT", new[]{"against {0}: reach 5 stars + ({1} min OR {2} kills)","contre {0} : atteins 5 etoiles + ({1} min OU {2} kills)","contra {0}: alcanza 5 estrellas + ({1} min O {2} bajas)","gegen {0}: erreiche 5 Sterne + ({1} Min ODER {2} Kills)"} },
{ "UNLOCK_ALREADY", new[]{"already available","deja disponible","ya disponible","bereits verfugbar"} }
        };

        /// <summary>
        /// Returns the translation for key in the current language through up to three fallbacks.
        /// Missing key: the key string itself is returned, so a typo shows up on screen as raw text
        /// such as "SUB_OPTONS" instead of throwing. Missing or empty translation: the English
        /// column is used. Empty English too: the key is returned.
        /// </summary>
        public static string T(string key)
        {
            string[] v;
            // TryGetValue avoids the KeyNotFoundException an indexer would throw for an unknown
            // key. Keys are compared case-sensitively because the dictionary uses the default
            // string comparer, so "back" does not find "BACK".
            if (Texts.TryGetValue(key, out v))
            {
                // The enum value is used directly as the array column. This only works while
                // Language's integer values line up with the EN, FR, ES, DE order of every row. If
                // Lang is 2, "SUB_OPTIONS" yields "Opciones".
                int i = (int)Lang;
                // The range check guards against a Language value outside the row, for example a
                // cast from an arbitrary integer. The empty check lets a row leave a translation
                // blank and still get English text instead of an empty label.
                if (i >= 0 && i < v.Length && !string.IsNullOrEmpty(v[i])) return v[i];
                if (!string.IsNullOrEmpty(v[0])) return v[0]; // anglais par défaut
            }
            // Reached both for unknown keys and for rows whose English entry is empty, so callers
            // always get a non-null string back.
            return key;
        }

        /// <summary>
        /// Formats a translated template such as "CORE_STARUP" ("~r~{0}: wanted level {1}!") with
        /// the given arguments. With English active, F("CORE_STARUP", "X", 3) returns "~r~X: wanted
        /// level 3!". Tokens like ~r~ contain no braces, so string.Format passes them through
        /// untouched.
        /// </summary>
        public static string F(string key, params object[] args)
        {
            // The catch swallows every exception and returns the unformatted template. For
            // example, F("SUB_GW_ON_FMT", "A") supplies no argument for {1}, so string.Format
            // throws a FormatException and the caller gets "Gang war: {0} VS {1}" as literal text.
            // A null args array makes string.Format throw and is handled the same way. Extra
            // arguments beyond the placeholders are ignored by string.Format and do not reach the
            // catch. T is called again inside the catch, so a Lang change between the two calls
            // would return the newer language.
            try { return string.Format(T(key), args); } catch { return T(key); }
        }
    }
}
