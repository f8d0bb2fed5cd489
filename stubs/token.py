#!/usr/bin/env python3
# Stand-in for the sign-in service, which is not part of this project: signs a JWT (HS256) with the key in
# src/appsettings.json for an entity id and a role, valid for a day. Usage: python3 stubs/token.py ENTITY_ID ROLE
import base64, hashlib, hmac, json, os, sys, time

settings = os.path.join(os.path.dirname(os.path.abspath(__file__)), '..', 'src', 'appsettings.json')
key = json.load(open(settings))['Jwt']['Key'].encode()

def part(data):
    return base64.urlsafe_b64encode(data).rstrip(b'=').decode()

claims = {'EntityID': sys.argv[1], 'role': sys.argv[2], 'exp': int(time.time()) + 86400}
signed = part(json.dumps({'alg': 'HS256', 'typ': 'JWT'}).encode()) + '.' + part(json.dumps(claims).encode())
print(signed + '.' + part(hmac.new(key, signed.encode(), hashlib.sha256).digest()))
