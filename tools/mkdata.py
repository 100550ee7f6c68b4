#!/usr/bin/env python3
# Writes src/Resources/Docs/*.bytes from tools/cards.txt and tools/decks.txt, in the layouts of
# LibraryManager.LoadCards and PlayerManager.LoadEnemyDecks (.NET BinaryWriter encoding).
import struct, os
from fractions import Fraction
D = os.path.dirname(os.path.abspath(__file__))
OUT = os.path.join(D, '..', 'src', 'Resources', 'Docs')

def s(v):
	b = (v or ' ').encode()
	n, o = len(b), b''
	while n >= 0x80:
		o += bytes([n & 0x7f | 0x80]); n >>= 7
	return o + bytes([n]) + b
h = lambda v: struct.pack('<h', int(v))
t = lambda f, k: struct.pack('?', k in f)
# A value given one per level (space-separated): that level's, else the last; fractions such as 2/3 allowed.
lv = lambda v, m: float(Fraction(v.split()[min(m, len(v.split()) - 1)]))
SHARED = 'Pierce Pressure FrontFlip Vigilance Hack Fortify Fervor LivenUp Precision SweepAttack Pass Throw SpringLoad Cognition Kiss Marionette'.split()
# Character mutations: (attack levels, health levels) gained, as CardLevelBtn branches them.
MUT = [(0, 0), (1, 0), (0, 1), (2, 0), (0, 2), (1, 1), (2, 1), (1, 2), (3, 0), (0, 3)]

def card(c, num, m):
	k, name, rar = c[:3]
	f = c[-2].split()
	o = s(name) + s(rar) + s(name + '.png') + s(name) + s(c[-1]) + h(num) + h(m)
	if k == 'C':
		o += s('Character') + s(c[3]) + s(c[4]) + s(c[5])
		a, hp = MUT[m]
		o += h(int(c[6]) + a) + h(int(c[7]) + 3 * hp) + h(c[8]) + h(c[9]) + s(c[10]) + h(0) + h(c[11]) + h(c[12])
		o += t(f, 'AnyDir') + h(c[12] if 'AnyDir' in f else 0) + b''.join(t(f, x) for x in ['Adept', 'Advanced', 'Bow', 'DualWield', 'Lancer'])
		o += h(1) * 3 + h(3) * 3
	elif k == 'E':
		v = [int(x) for x in c[5:13]]
		v[{'Weapon': 1, 'Collar': 3}.get(c[3], 0)] += m
		o += s('Equipment') + s(c[3]) + s(c[4]) + b''.join(h(x) for x in v)
		o += b''.join(t(f, x) for x in ['Inclusion', 'Exclusion', 'Draw', 'IgnoreObstacles'])
	else:
		v = c[3:15]
		d = int(v[0]) + m if int(v[0]) else 0
		o += s('Skill') + h(d) + b''.join(h(x) for x in v[1:4]) + t(f, 'Slide') + h(v[4]) + h(v[5]) + h(v[6])
		o += t(f, 'DrawCard') + t(f, 'RemoveSkill') + t(f, 'RemoveNeg') + h(v[7])
		o += struct.pack('<dd', lv(v[8], m), lv(v[9], m)) + h(0) * 2 + h(v[10]) + h(v[11])
	o += b''.join(t(f, x) for x in SHARED)
	if k == 'C':
		o += t(f, 'Flying')
	if k != 'E':
		o += t(f, 'Heal') + t(f, 'Reincarnation')
	return o

def lines(n):
	return [l.rstrip('\n').split('|') for l in open(os.path.join(D, n)) if l.strip() and l[0] != '#']

def write(n, recs, head=b''):
	open(os.path.join(OUT, n + '.bytes'), 'wb').write(head + h(len(recs)) + b''.join(recs))

cards = lines('cards.txt')
os.makedirs(OUT, exist_ok=True)
write('Steamalot', [card(c, i + 1, 0) for i, c in enumerate(cards)])
write('SteamalotMutations', [card(c, i + 1, m) for i, c in enumerate(cards) for m in range(1, 10 if c[0] == 'C' else 4)])

def deck(d, hard):
	o = s(d[0]) + s(d[1]) + s(str(int(d[2]) * (2 if hard else 1))) + s(d[3]) + s(d[4]) + s(d[5])
	for e in d[6].split():
		n, _, mt = e.rstrip('$').partition('-')
		o += s('%s-%d-%s' % (n, int(mt or 0) or hard, '$' if e[-1] == '$' else '0'))
	return o
decks = lines('decks.txt')
for n, hard in (('Normal_Enemies', 0), ('Hard_Enemies', 1)):
	write(n, [deck(d, hard and not d[0].startswith('Tutorial')) for d in decks], s('') + s(''))
