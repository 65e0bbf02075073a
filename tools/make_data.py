#!/usr/bin/env python3
"""Writes the data files the game loads, under src/ (the csproj copies them beside AIWar.exe), by scanning src/*.cs:
- Language/en/<file>.xml: every key the code asks for (literal GetValue keys, keys passed through key-taking helpers,
  keys built from enum names, tutorial prefixes, ...), with a short English text made from the key. Texts already in
  the files are kept (edit them there), so only new keys get a made-up text.
- a blank placeholder PNG for every image the loaders name, silent .ogg for every sound played and the music files,
  Images/Game.ico and Images/Cursor/Normal.ani; existing files are never overwritten. New .ogg files need sox and oggenc.
Run from anywhere: python3 tools/make_data.py   (it reports dynamic keys it cannot work out)."""
import os, re, struct, subprocess, tempfile, zlib
from xml.sax.saxutils import escape

SRC = os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'src')
CODE = {}
for d, dirs, files in os.walk(SRC):
    dirs[:] = [x for x in dirs if x not in ('_shapes', 'bin', 'obj')]
    CODE.update({os.path.relpath(os.path.join(d, f), SRC): open(os.path.join(d, f), encoding='utf-8-sig').read()
                 for f in files if f.endswith('.cs')})
ALL = '\n'.join(CODE.values())
LIT = r'"((?:[^"\\]|\\.)*)"'


def enum(name):
    body = re.search(r'enum\s+%s\b[^{]*\{([^}]*)\}' % name, ALL).group(1)
    body = re.sub(r'//.*|/\*.*?\*/', '', body, flags=re.S)
    out, v = [], -1
    for item in [x.strip() for x in body.split(',') if x.strip()]:
        n, _, val = [s.strip() for s in item.partition('=')]
        v = int(val) if val.isdigit() else dict(out).get(val, v + 1) if val else v + 1
        out.append((n, v))
    return out


def names(name, skip=('Length',)):
    return [n for n, v in enum(name) if n not in skip]


def call_args(text, pos):
    """The argument text of the call whose '(' is at pos, and the index after its ')'."""
    depth, i = 0, pos
    while True:
        c = text[i]
        if c == '"':
            verbatim, i = text[i - 1] == '@', i + 1
            while text[i] != '"' or verbatim and text[i + 1] == '"':
                i += 2 if text[i] == '\\' and not verbatim or text[i] == '"' else 1
        elif c == "'":
            i += 3 if text[i + 1] == '\\' else 2
        depth += (c == '(') - (c == ')')
        if depth == 0:
            return text[pos + 1:i], i + 1
        i += 1


def joins(text, start, end):
    """Whether the text at start..end is joined by + to a value (not a literal or NewLine) after it / before it."""
    after = re.match(r'\s*\+\s*([^\s])', text[end:])
    before = re.search(r'(\S+)\s*\+\s*$', text[max(0, start - 80):start])
    return (bool(after) and after.group(1) not in '"@' and not text[end + after.start(1):].startswith('Environment'),
            bool(before) and not re.search(r'"\)?$|NewLine$|\+$', before.group(1)))


def split_args(a):
    out, depth, cur = [], 0, ''
    for c in a:
        depth += (c in '([{') - (c in ')]}')
        if c == ',' and depth == 0:
            out.append(cur.strip()); cur = ''
        else:
            cur += c
    return out + [cur.strip()] if cur.strip() else out


def words(key):
    parts = re.findall(r'[A-Z]+(?![a-z])|[A-Z]?[a-z]+|\d+|[^A-Za-z\d_ ]+', key)
    if len(parts) > 1 and len(parts[0]) == 1 and parts[0] in 'TDNMB' and parts[1][:1].isupper():
        parts = parts[1:]  # TMapSeed (title), DMapSeed (description), NMapSimple (note), ...
    return ' '.join(parts).replace('err ', 'Error: ', 1)


def ship_name(name):
    m = re.match(r'(.*?[a-z\d])(II|III|IV|V)$', name)
    return words(m.group(1)) + ' Mark ' + m.group(2) if m else words(name)


# ---------------------------------------------------------------- language
FILES = dict(re.findall(r'(Current\w*) = new Language\(LanguageSet, "(\w+)"', CODE['Language.cs']))
keys = {f: {} for f in FILES.values()}   # file -> key -> text
joined = {}                              # key -> (text follows with +, text preceded by +)
unknown = []


def add(file, key, text=None):
    keys[file].setdefault(key, text if text is not None else words(key))


def arg_keys(text, arg):
    """Keys an argument of GetValue names: literals, or literals passed to the helper whose string parameter it is."""
    if '+' not in arg and '"' in arg:
        return re.findall(LIT, arg)
    if not re.fullmatch(r'\w+', arg):
        return None
    for d in re.finditer(r'\b(\w+)\s*\(([^()]*\bstring\s+%s\b[^()]*)\)\s*\{' % arg, text):
        index = [p.strip().split()[-1] for p in d.group(2).split(',')].index(arg)
        out = []
        for c in re.finditer(r'\b%s\s*\(' % d.group(1), text):
            if c.start() == d.start():
                continue
            a = split_args(call_args(text, c.end() - 1)[0])
            v = a[index] if index < len(a) else ''
            if v.startswith('"'):
                out += re.findall(LIT, v)
            elif re.fullmatch(r'\w+\[\w+\]', v):  # VolumeKeys[i]: the literals of that array
                out += re.findall(LIT, re.search(r'\b%s\s*=\s*(?:new\s*string\[\]\s*)?\{([^}]*)\}' % v.split('[')[0], text).group(1))
        return out
    return None


for fname, text in sorted(CODE.items()):
    prefix = r'(?:Language\.)?' if fname == 'Language.cs' else r'Language\.'
    for m in re.finditer(prefix + r'\b(Current\w*)\.GetValue(?:Once)?\s*\(', text):
        arg, end = call_args(text, m.end() - 1)
        found = arg_keys(text, arg.strip())
        if found is None:
            unknown.append((fname, FILES[m.group(1)], arg.strip()))
            continue
        for k in found:
            add(FILES[m.group(1)], k)
            j, n = joined.get(k, (False, False)), joins(text, m.start(), end)
            joined[k] = (j[0] or n[0], j[1] or n[1])
# InitializeFromCurrent keeps its texts in same-named fields (Language.sfor): how those are joined counts too.
for field in re.findall(r'(\w+) = Current\.GetValueOnce\("\1"\)', CODE['Language.cs']):
    for m in re.finditer(r'Language\.%s\b' % field, ALL):
        j, n = joined.get(field, (False, False)), joins(ALL, m.start(), m.end())
        joined[field] = (j[0] or n[0], j[1] or n[1])

# Keys the code builds (each rule names the call sites it covers, for the unknown-key report below).
BUILT = {
    'ShipType.ToString()', 'AIType.ToString()', 'sStyle', 'GameForm.Instance.Options.MapStyle.ToString()',
    'g.ToString()', 'gm.ToString()', 'ft.ToString()', 'mm.ToString()', 'mod.ToString()', 'am.ToString()', 'I.ToString()',
    'plot.ToString()', 'mf.ToString()', 'Type.ToString()', 'MData.Type+"_Desc"', 'TypeString', 'TypeString + "_Desc"',
    'TypeString + "_AltOrder"', 'Type + "_Button"', 'Type + "_Name"', 'Type + "_Description"', 'NameKey + "_Full"',
    'NameKey + "_But"', 'FromFilePrefix + Index', '"Expansion" + Next + "NameFull"', '"Expansion" + id + "NameFull"',
    '"Expansion" + i + "NamePart"', '"Expansion" + ex + "NamePart"', 'LoadedNameType + "_Full"', 'LoadedNameType + "_Short"',
    'LoadedDescriptionType + "_Desc"', 'LoadedDescriptionType + "_Wave"', 'NameAddendumTextType + "_Full"',
    'NameAddendumTextType + "_Short"', 'LoadedNameType + "_Abbr"', 'LoadedNameType + "_But"',
    'parentShipType + "_Template_" + templateIndex + "_Full"', 'parentShipType + "_Template_" + templateIndex + "_Desc"',
    'parentShipType + "_Template_" + templateIndex + "_Abbr"', 'Type + "_Title"', 'Type + "_Text"'}
shiptypes = enum('ShipType')
by_value = {v: n for n, v in reversed(shiptypes)}
for v in range(dict(shiptypes)['Scout'], dict(shiptypes)['LengthIncludingExpansion'] + 1):  # ShipTypeData: every number
    add('shiptypes', by_value.get(v, str(v)), words(by_value[v]) if v in by_value else 'Unused')
for f, e in [('aitypes', 'AIType'), ('mapstyle', 'MapStyle'), ('galaxydisplay', 'GalaxyDisplayMode'),
             ('galaxydisplayfilter', 'GalaxyDisplayFilter'), ('minimapdisplay', 'MiniMapDisplayMode'),
             ('aimods', 'AIModifier'), ('aiplots', 'AIPlot'), ('minorfactions', 'AIMinorFaction')]:
    for n in names(e, ('Length', 'None', 'Unknown') if f not in ('aimods',) else ('Length',)):
        add(f, n, words(re.sub(r'^EXP\d+_', '', n)))
for n in sorted(set(re.findall(r'AddJournalEntry\(JournalEntryType\.(\w+)\)', ALL))):  # GameForm.AddJournalEntry
    add('journal', n + '_Title', words(n.title().replace('_', '')))
    add('journal', n + '_Text', words(n.title().replace('_', '')) + '.')
for n in names('AIMinorFaction'):
    add('minorfactions', n + '_Desc', words(n) + '.')
for n in names('AchievementType', ('None',)):  # Enum.GetValues: Length too
    add('achievements', n, words(re.sub(r'^EXP\d+_', '', n)))
    add('achievements', n + '_Desc', words(re.sub(r'^EXP\d+_|_(Bronze|Silver|Gold)$', '', n)) + '.')
# ForegroundUnitType: every type InitializeType makes a unit of (not shots, explosions, debris, junk, rocks, ...).
units = [n for n in names('ForegroundObjectType', ('None', 'Length', 'Shield', 'EnergyCapsule', 'CrystalDeposit', 'Wormhole',
                                                   'WormholeActive'))
         if not re.match('Shot|Explosion|DamageSmoke|Debris|Junk|Rock', n)]
for n in units:
    s = ship_name(n)
    for suffix, text in [('_Full', s), ('_Short', re.sub(' Mark ', ' ', s)), ('_Desc', s + '.'), ('_Wave', s)]:
        add('ships', n + suffix, text)
for n in names('TechType'):
    if n.startswith('Unlock'):
        add('ships', n[6:] + '_Full', ship_name(n[6:]))
    elif n.startswith('Category'):
        for suffix in ('_Button', '_Name', '_Description'):
            add('techs', n + suffix, words(n[8:]))
for i in range(1, int(re.search(r'MaxExpansionNumber = (\d+)', ALL).group(1)) + 1):
    add('main', 'Expansion%dNameFull' % i, 'Expansion %d' % i)
    add('main', 'Expansion%dNamePart' % i, 'Expansion %d' % i)
for m in re.finditer(r'Type == F\.(\w+)\)((?:(?!Type == F\.).)*)', ALL, re.S):  # ModularShipTemplates of that type
    for t in re.findall(r'new ModularShipTemplate\(Type, (\d+)', m.group(2)):
        for suffix, text in [('_Full', 'Template %s' % t), ('_Desc', 'Template %s.' % t), ('_Abbr', 'T%s' % t)]:
            add('main', '%s_Template_%s%s' % (m.group(1), t, suffix), text)
prefix = ''
for m in re.finditer(r'FromFilePrefix = "(\w+)"|SetTutorialMessageFromFile\(([^;()]*)\);', CODE['TutorialStep.cs']):
    if m.group(1):
        prefix = m.group(1)
    elif re.search(r'(\d+)$', m.group(2)):
        n = re.search(r'(\d+)$', m.group(2)).group(1)
        add('tutorialsteps', prefix + n, words(prefix) + ' ' + n)

for fname, f, arg in unknown:
    if arg not in BUILT:
        print('unknown key %s in %s (%s.xml): add a rule' % (arg, fname, f))
dup = [k for k in re.findall(r'GetValueOnce\("(\w+)"\)', CODE['Language.cs'])
       if re.search(r'Language\.Current\.GetValue\("%s"\)' % k, ALL)]
if dup:
    print('read once at start, then again (shows MISSING):', ' '.join(dup))

folder = os.path.join(SRC, 'Language', 'en')
os.makedirs(folder, exist_ok=True)
for f, entries in keys.items():
    path = os.path.join(folder, f + '.xml')
    old = dict(re.findall(r'<ln id="([^"]*)">(.*?)</ln>', open(path, encoding='utf-8').read(), re.S)) if os.path.exists(path) else {}
    for k, t in entries.items():
        if k not in old:
            a, b = joined.get(k, (False, False))
            old[k] = escape((' ' if b else '') + t + (' ' if a else ''))
    with open(path, 'w', encoding='utf-8', newline='\n') as out:
        out.write('<l>\n' + ''.join('<ln id="%s">%s</ln>\n' % (k, old[k]) for k in sorted(old)) + '</l>\n')

# ---------------------------------------------------------------- images
CONST = {k: int(v) for k, v in re.findall(r'\b(\w+) = (\d+);', ALL)}
CONST['BaseImagePartSize'] = int(re.search(r'BaseImagePartSize = (\w+);', ALL).group(1), 0)
images = set()


def size(expr):
    return eval(re.sub(r'[A-Za-z_.]+', lambda w: str(CONST[w.group(0).split('.')[-1]]), expr), {})


def image(name, exp='0'):
    images.add(('Expansions/%s/' % exp if exp not in ('0', '') else '') + 'Images/' + name.replace('\\', '/') + '.png')


for text in CODE.values():
    for m in re.finditer(r'\b(LoadImage|LoadImageList|LoadShipIcon|LoadImageWithBorder)\("((?:[^"\\]|\\.)*)"', text):
        a = split_args(call_args(text, m.start() + len(m.group(1)))[0])
        if not re.fullmatch(LIT, a[0]):
            continue
        n, fn = m.group(2).replace('\\\\', '\\'), m.group(1)
        if fn == 'LoadImage':
            image(n, a[2] if len(a) > 2 else '0')
        elif fn == 'LoadImageWithBorder':
            image(n, a[2] if len(a) > 2 else '0'); image(n + 'Border', a[2] if len(a) > 2 else '0')
        elif fn == 'LoadShipIcon':
            exp = a[2] if len(a) > 2 else '0'
            for part in ['Icon', 'Border'] + (['Icon32', 'Border32'] if size(a[1]) > 32 else []):
                image(n + '\\' + part, exp)
        else:
            exp = a[5] if len(a) > 5 else '0'
            for i in range(int(a[1]), int(a[2]) + 1):
                image(n + str(i), exp)
            if a[4] == 'true':
                image(n + 'ColorMask', exp)
    for m in re.finditer(r'for \(int i = (\d+); i <= (\d+); i\+\+\)\s*\{?\s*LoadImage\("([^"]*)" \+ i,', text):
        for i in range(int(m.group(1)), int(m.group(2)) + 1):
            image(m.group(3).replace('\\\\', '\\') + str(i))
star = CODE['Starfield.cs']  # Starfield.Initialize builds its names from a folder, counters and enums
folder_name = re.search(r'string Folder = "([^"]*)"', star).group(1).replace('\\\\', '\\')
for n in re.findall(r'LoadImage\(Folder \+ "(\w+)"', star):
    image(folder_name + n)
for i in range(int(re.search(r'GalaxyViewCenters = new GameImage\[(\d+)\]', star).group(1))):
    image(folder_name + 'StarsCenter%d' % (i + 1))
for n in re.findall(r'AddGalaxyFlavorImage\("([^"]*)"', star):
    image(n.replace('\\\\', '\\'))
for e, top, path in [('StarfieldType', 'MaxStarIndex', 'Starfield\\'), ('NebulaType', 'MaxNebulaIndex', 'Starfield\\Nebula\\')]:
    for n in names(e, ('Length', 'Count')):
        for i in range(CONST[top] + 1):
            image('%s%s\\%d' % (path, n, i))
for f in ('MenuButton.cs', 'TipWindow.cs'):
    images.update('Images/Menu/' + n for n in re.findall(r'"(\w+\.png)"', CODE[f]))
images.update(['Images/Logo.png'])


def png(w, h, rgba):
    chunk = lambda t, d: struct.pack('>I', len(d)) + t + d + struct.pack('>I', zlib.crc32(t + d))
    rows = b''.join(b'\0' + bytes(rgba) * w for _ in range(h))
    return b'\x89PNG\r\n\x1a\n' + chunk(b'IHDR', struct.pack('>IIBBBBB', w, h, 8, 6, 0, 0, 0)) + \
        chunk(b'IDAT', zlib.compress(rows)) + chunk(b'IEND', b'')


def ico(kind, side, hotspot=(0, 0)):
    """A .ico (kind 1) or .cur (kind 2) holding one transparent side x side 32-bit image."""
    bmp = struct.pack('<IiiHHIIiiII', 40, side, side * 2, 1, 32, 0, 0, 0, 0, 0, 0) + b'\0' * (side * side * 4) + \
        b'\xff' * (((side + 31) // 32 * 4) * side)
    planes_hot = hotspot if kind == 2 else (1, 32)
    return struct.pack('<HHH', 0, kind, 1) + struct.pack('<BBBBHHII', side, side, 0, 0, planes_hot[0], planes_hot[1],
                                                           len(bmp), 22) + bmp


def riff(tag, data):
    return tag + struct.pack('<I', len(data)) + data + (b'\0' if len(data) % 2 else b'')


def write(rel, data):
    path = os.path.join(SRC, rel)
    if not os.path.exists(path):
        os.makedirs(os.path.dirname(path), exist_ok=True)
        open(path, 'wb').write(data)


write('Images/EmptyPink.png', png(1, 1, (255, 0, 255, 255)))
for part in ('Left', 'Center', 'Right'):  # MenuButton paints no background of its own: its art covers the old text, a button high
    write('Images/Menu/Button%s.png' % part, png(1, 32, (0, 0, 0, 255)))
for rel in sorted(images):
    write(rel, png(1, 1, (0, 0, 0, 0)))
write('Images/Game.ico', ico(1, 16))
cursor = riff(b'icon', ico(2, 32))
anih = struct.pack('<9I', 36, 1, 1, 0, 0, 0, 0, 60, 1)  # one frame, shown 60 jiffies, frames are icons
write('Images/Cursor/Normal.ani', b'RIFF' + struct.pack('<I', 4 + len(riff(b'anih', anih)) + 12 + len(cursor)) + b'ACON' +
      riff(b'anih', anih) + b'LIST' + struct.pack('<I', 4 + len(cursor)) + b'fram' + cursor)

# ---------------------------------------------------------------- sounds and music
sounds = set(re.findall(r'PlaySound(?:IfNotPlaying)?\(\s*"(\w+)"', ALL) + re.findall(r'ClickSound = "(\w+)"', ALL))
for arr in re.findall(r'ShotSounds = new string\[\] \{([^}]*)\}', ALL):
    sounds.update(n + e for n in re.findall(r'"(\w+)"', arr) for e in ('', 'Enemy'))  # own and enemy shots
music = [re.sub(r'\\+', '/', m) for m in re.findall(r'Music = "(Music[^"]*\.ogg)"', ALL)] + ['Music/Ingame/Ingame1.ogg']
voices = ['Sounds/Voice/%s.ogg' % n.replace('\\\\', '/') for n in re.findall(r'AddFileToLists\("([^"]+)"', CODE['VoiceCommands.cs'])]
wanted = ['Sounds/%s.ogg' % s for s in sorted(sounds)] + music + voices
if any(not os.path.exists(os.path.join(SRC, r)) for r in wanted):
    with tempfile.TemporaryDirectory() as tmp:
        subprocess.run(['sox', '-n', '-r', '8000', '-c', '1', '-b', '16', tmp + '/t.wav', 'trim', '0', '0.1'], check=True)
        subprocess.run(['oggenc', '-Q', '-q', '0', tmp + '/t.wav', '-o', tmp + '/t.ogg'], check=True)
        silent = open(tmp + '/t.ogg', 'rb').read()
    for rel in wanted:
        write(rel, silent)
print('%d keys, %d images, %d sounds' % (sum(map(len, keys.values())), len(images), len(sounds)))
