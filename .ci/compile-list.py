#!/usr/bin/env python3
"""Finds the src/ files that don't compile yet and writes them, grouped by what they miss, into the
<Compile Remove> block of Assembly-CSharp.csproj. Uses the gaps tool (../shared/gaps) in memory:
the files with errors are left out, again and again, until the rest compiles.
Usage: python3 .ci/compile-list.py   (from the project root; run ../shared/gaps/gaps.sh once first)"""
import collections, glob, os, re, subprocess, sys

GAPS = "/tmp/gaps-tool/bin/Debug/net10.0/gaps.dll"
KEEP_OUT = set()  # files that stay out whatever happens (second copies), read from the csproj marker
csproj = open("Assembly-CSharp.csproj", encoding="utf-8").read()
m = re.search(r"<!-- keep-out -->(.*?)<!-- /keep-out -->", csproj, re.S)
if m:
    KEEP_OUT = set(re.findall(r'Remove="([^"]+)"', m.group(1)))
# Packages that Assembly-CSharp takes from NuGet (restored by any build of it).
REFS = glob.glob(os.path.expanduser("~/.nuget/packages/litjson/0.19.0/lib/net48/*.dll"))
stubs = [d for d in glob.glob("stubs/*") if os.path.isdir(d) and not d.endswith("Player")]
files = sorted(f for f in glob.glob("src/**/*.cs", recursive=True) if f not in KEEP_OUT)
err = re.compile(r"^(.*?)\((\d+),(\d+)\): (CS\d+): (.*)$")
reasons, order = {}, []
while True:
    args = ["dotnet", GAPS, "--errors"] + [a for dll in REFS for a in ("--ref", dll)]
    for s in stubs: args += ["--src", s]
    for f in files: args += ["--src", f]
    out = subprocess.run(args, capture_output=True, text=True).stdout
    bad = collections.defaultdict(list)
    for line in out.splitlines():
        mm = err.match(line)
        if mm:
            bad[os.path.relpath(mm.group(1))].append((mm.group(4), mm.group(5)))
    stub_bad = [f for f in bad if f.startswith("stubs/")]
    if stub_bad:
        print("stand-in errors:", *stub_bad[:10], sep="\n  "); sys.exit(1)
    if not bad:
        break
    for f, errs in bad.items():
        names = []
        for code, msg in errs:
            t = re.search(r"type or namespace name '([^']+)'|name '([^']+)' does not exist in the current context", msg)
            d = re.search(r"^'([^']+)' does not contain a definition", msg)
            if t: names.append(t.group(1) or t.group(2))
            elif d: names.append(d.group(1).split("<")[0] + " members")
        reasons[f] = names
        order.append(f)
    files = [f for f in files if f not in bad]
    print(f"left out {len(bad)} more; {len(files)} compile so far", file=sys.stderr)

declared = set()
for f in glob.glob("src/**/*.cs", recursive=True):
    declared.update(re.findall(r"\b(?:class|struct|interface|enum|delegate\s+\w+)\s+(\w+)", open(f, encoding="utf-8", errors="replace").read()))
count = collections.Counter(n for f in order for n in set(reasons[f]))
groups = collections.defaultdict(list)
for f in order:
    names = reasons[f]
    key = max(set(names), key=lambda n: count[n]) if names else None
    groups[key].append(f)
lines = []
for key, fs in sorted(groups.items(), key=lambda kv: (-len(kv[1]), str(kv[0]))):
    if key is None: why = "other compile errors"
    elif key.endswith(" members"): why = f"uses {key} that are missing"
    elif key in declared: why = f"uses {key}, which does not compile yet"
    else: why = f"uses {key}, which is missing"
    lines.append(f"    <!-- {why} -->")
    lines += [f'    <Compile Remove="{f}" />' for f in sorted(fs)]
block = "<!-- not-yet -->\n" + "\n".join(lines) + "\n    <!-- /not-yet -->"
csproj = re.sub(r"<!-- not-yet -->.*?<!-- /not-yet -->", lambda _: block, csproj, flags=re.S)
open("Assembly-CSharp.csproj", "w", encoding="utf-8").write(csproj)
print(f"{len(order)} files left out, {len(files)} compile")
