#!/bin/sh
# Example launcher that clAtualizacao.LocalCarregando points at under Mono. "mono x.exe" runs as a process
# named "mono", so the splash runs from a copy of mono named TelriZo.Carregando_Atualizador, the name
# that clAtualizacao.HideCarregando looks for. It runs in the background: Mono names its own child
# processes by their full path, and a process this script leaves behind is named like any other.
d=$(dirname "$0")
[ -x "$d/TelriZo.Carregando_Atualizador" ] || cp "$(command -v mono)" "$d/TelriZo.Carregando_Atualizador"
"$d/TelriZo.Carregando_Atualizador" "$d/TelriZo.Carregando_Atualizador.exe" "$@" &
