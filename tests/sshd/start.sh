#!/bin/bash
# Starts the servers that the terminal tests talk to, both on 127.0.0.1 (run as root):
# OpenSSH's sshd on port 22, whose test account has the network device stand-in as its login
# shell, and the same stand-in over Telnet on port 23. What they write goes to a temp folder.
set -e
here=$(cd "$(dirname "$0")" && pwd)
user=nmtest password=Nm-Test-1   # USERNAME and PASSWORD in stubs/NetworkDevice/network_device.py
run=$(mktemp -d /tmp/nm-servers.XXXXXX)
chmod 755 "$run"
install -m 755 "$here/../../stubs/NetworkDevice/network_device.py" "$run/"
touch "$run/.hushlogin"   # no motd before the device's prompt
id "$user" >/dev/null 2>&1 || useradd -M "$user"
usermod -d "$run" -s "$run/network_device.py" "$user"
echo "$user:$password" | chpasswd
ssh-keygen -q -t ed25519 -N '' -f "$run/ssh_host_ed25519_key"
ssh-keygen -q -t rsa -b 2048 -N '' -f "$run/ssh_host_rsa_key"
mkdir -p /run/sshd
/usr/sbin/sshd -f "$here/sshd_config" -h "$run/ssh_host_ed25519_key" -h "$run/ssh_host_rsa_key" \
    -o PidFile="$run/sshd.pid" -E "$run/sshd.log"
nohup /usr/bin/python3 "$run/network_device.py" --telnet 23 > "$run/telnet.log" 2>&1 &
for port in 22 23; do
    for try in $(seq 50); do
        timeout 1 bash -c "exec 3<>/dev/tcp/127.0.0.1/$port && head -c 1 <&3 >/dev/null" 2>/dev/null && break
        [ "$try" = 50 ] && { echo "nothing answers on 127.0.0.1:$port (see $run)"; exit 1; }
        sleep 0.2
    done
done
echo "sshd on 127.0.0.1:22 and the Telnet device on 127.0.0.1:23 are up (logs in $run)"
